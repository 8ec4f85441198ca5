/*
 * Same test-mode and divert controls as the coin acceptor, for notes.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface IEfcoNoteAcceptor {
		void SetTest(bool enable, bool divertToDispenser);
		void SetTestDiverts(bool toDispenser);
	}
}
