/*
 * Note rejection delegate with only the sender and no event arguments.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public delegate void NoteRejectedHandler(object sender);
}
