/*
 * Delegate type for IIO.InputsChanged.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public delegate void InputsChangedHandler(object sender, InputsChangedEventArgs args);
}
