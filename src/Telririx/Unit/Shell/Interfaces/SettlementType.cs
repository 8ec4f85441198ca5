/*
 * Settlement choice: none, recredit, or pay by hand; None is zero.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public enum SettlementType : int {
		None = 0,
		Recredit = 1,
		PayByHand = 2,
	}
}
