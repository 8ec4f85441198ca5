/*
 * Test hook that feeds in an e-money amount or a dispense outcome.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface IEfcoCctalkLibTester {
		void AcceptEMoney(int amount);

		void DispenseEMoney(bool isSuccessful);
	}
}
