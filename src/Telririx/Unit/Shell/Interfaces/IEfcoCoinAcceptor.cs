/*
 * Turns coin acceptor test mode on or off and sets where test diverts go.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface IEfcoCoinAcceptor	{
		void SetTest(bool enable, bool divertToDispenser);

		void SetTestDiverts(bool toDispenser);
	}
}
