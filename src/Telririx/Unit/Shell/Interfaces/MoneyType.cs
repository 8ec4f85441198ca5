/*
 * Money type for wallet calls; None is zero, the default value.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public enum MoneyType: int {
		None = 0,
		Cash = 1,
		EMoney = 2,
	}
}
