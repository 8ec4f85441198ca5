/*
 * Delegate type for IIO.NoteAcceptorStatusChanged.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public delegate void NoteAcceptorStatusHandler(object sender, NoteAcceptorStatusChangedArgs args);
}
