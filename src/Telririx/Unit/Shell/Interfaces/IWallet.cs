/*
 * Wallet of credit and bank balances in cash or e-money, bounded by credit, bank, payout and
 * add-credit limits. Games spend from it and are awarded to it by app id, and money moves between
 * bank and credit. Payouts are signalled through WalletPay and finished with WalletPayCompleted.
 */
namespace Telririx.Unit.Shell.Interfaces {
	using System;
	using Telririx.Utilities;

	public interface IWallet {
		/// <summary>
		/// Reports credit and bank changes separately, each split into used and added amounts.
		/// </summary>
		event WalletChangedHandler WalletChanged;

		event WalletErrorHandler WalletError;

		event WalletPayHandler WalletPay;

        event EventHandler OnCollect;

        void Open(bool isDemo);

		void Close();
		
		void SetActiveMoneyType(MoneyType moneyType);

		MoneyType GetActiveMoneyType();

		bool IsUsingEmoney();

		long PayoutTransactionId {get; set;}

		int CreditLimit {get; set;}

		int BankLimit {get; set;}

		int WalletMode {get; set;}

		int MinPayout {get; set;}

		int MaxPayout {get; set;}

		int MaxAddCredit {get; set;}

		string UserPin {get; set;}

		/// <summary>
		/// Applies a WalletDelta and returns a WalletState.
		/// </summary>
		WalletState AddWallet(WalletDelta walletDelta);

		void AddCredit(int amount);

		void AddBank(int amount);

		void AddVtp(int amount);

		void Paid(int amount);

		void WalletPayCompleted();

		/// <summary>
		/// Both clear calls return an int, unlike the void Add calls.
		/// </summary>
		int ClearCredit();

		int ClearBank();

		void ReturnUnpaid();

		void ClearUnpaid();

		void HandleIou(Guid transactionGuid);

		int Spend(string appId, int amount);

		void Award(string appId, int amount);

		void Transfer();

		void Collect();

		void Freeplay(int credit);

		/// <summary>
		/// The overload without an argument takes no MoneyType, while the other selects cash or
		/// e-money.
		/// </summary>
		WalletState GetWalletState(MoneyType moneyType);

		WalletState GetWalletState();

		void AddECredit(int amount);

		void AddEBank(int amount);

		void Cashout(int amount, MoneyType moneyType);

		string Message {get;}

		int UseCredit(string appId, int amount);

		void AwardToBank(string appId, int amount);

		void AwardToCredit(string appId, int amount);

		void TransferFromBank(int amount);

		void CollectFromBank(int amount);

		void CollectFromCredit(int amount);
	}
}
