/*
 * Delegate type for IIO.PayCompleted, with PayCompletedEventArgs.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public delegate void PayCompletedHandler(object sender, PayCompletedEventArgs args);
}
