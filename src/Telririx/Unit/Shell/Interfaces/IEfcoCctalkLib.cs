namespace Telririx.Unit.Shell.Interfaces {
	/// <summary>Interface to the cashless device.</summary>
	public interface IEfcoCctalkLib {
		/// <summary>Get version of library.</summary>
		void LibVersion(ref EfcoCctalkLibTypes.CCTVERSION cctVersion);

		/// <summary>Set the units cash count for cashless games.</summary>
		void CashlessCounterSet(int value);

		/// <summary>start the device.</summary>
		short Initialise(ref EfcoCctalkLibTypes.CCTALKLIB_INIT cctalklibInit);

		/// <summary>Stop the device.</summary>
		void Deinitialise();

		/// <summary>
		/// Re-enumerates the ccTalk bus; follow with DevicesFound to get the new count.
		/// </summary>
		void RescanForDevices();

		/// <summary>Device found.</summary>
		short DevicesFound();

		/// <summary>
		/// Fills the caller's struct in place, hence the ref parameter.
		/// </summary>
		void GetData(ref EfcoCctalkLibTypes.CCTALKDATA cctalkData);

		/// <summary>E-money is being paid out.</summary>
		void EMoneyPayout(int amount);

		/// <summary>pay status.</summary>
		void PayStatus(ref EfcoCctalkLibTypes.PAY_STATUS payStatus);
		
		/// <summary>
		/// Pushes the current e-money state to the library.
		/// </summary>
		void CashlessStateUpdate(ref EfcoCctalkLibTypes.EMONEY_STATE emoneyState);
		
		/// <summary>can we accept money</summary>
		void EmoneyAccept(bool accept);

		/// <summary>init the device.</summary>
		int EfcoLibInitialise();
	}
}
