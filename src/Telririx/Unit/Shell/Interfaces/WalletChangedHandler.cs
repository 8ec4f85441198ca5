/*
 * Wallet change delegates split credit and bank into used and added, errors carry text and an
 * amount, and pays carry an amount with its MoneyType.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public delegate void WalletChangedHandler(object sender, int creditUsed, int creditAdded, int bankUsed, int bankAdded);

	public delegate void WalletErrorHandler(object sender, string description, int amount);

	public delegate void WalletPayHandler(object sender, int amount, MoneyType moneyType);
}
