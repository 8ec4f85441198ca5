/*
 * Wraps the device library: switches and outputs addressed by number, initialise, deinitialise and
 * rescan, status read into ref structs, and accept, divert, float and payout calls for coins,
 * notes, hoppers and e-money, plus a second initialisation path through EfcoApiTypes.
 */
using System;

namespace Telririx.Unit.Shell.Interfaces {
	public interface IEfcoLib {
		void DeviceInit();

		/// <summary>
		/// Both switch queries take a switch number and return an int, not a bool.
		/// </summary>
		int SwitchOpens(int switchNumber);
		
		int SwitchCloses(int switchNumber);

		void OutputOn(int outputNumber);

		void OutputOff(int outputNumber);

		void LibVersion(ref EfcoCctalkLibTypes.CCTVERSION cctVersion);

		short Initialise(ref EfcoCctalkLibTypes.CCTALKLIB_INIT cctalklibInit);

		void Deinitialise();

		void RescanForDevices();

		short DevicesFound();
		
		/// <summary>
		/// GetData and PayStatus take their struct by ref, so the caller supplies the struct and
		/// the library writes the readings into it.
		/// </summary>
		void GetData(ref EfcoCctalkLibTypes.CCTALKDATA cctalkData);
		
		void PayStatus(ref EfcoCctalkLibTypes.PAY_STATUS payStatus);

		void EmoneyAccept(bool accept);

		void CoinsAccept(bool accept);

		void CoinsTestSet(bool enable);

		void CoinsSetDiverts(bool divert);

		void CoinsTestDiverts(bool hopper);

		/// <summary>
		/// Takes an IntPtr, the same type CreateCoinPaths returns from a COIN_PATH array.
		/// </summary>
		void CoinPathsSet(IntPtr coinPaths);

		/// <summary>
		/// The three Initialise helpers take both the init struct and the array by ref, so the
		/// callee can change the struct and even replace the caller's array reference.
		/// </summary>
		void InitialiseCoinValues(ref EfcoCctalkLibTypes.CCTALKLIB_INIT cctalklibInit, 
            ref int[] coinValues);

		void InitialiseNoteValues(ref EfcoCctalkLibTypes.CCTALKLIB_INIT cctalklibInit, 
            ref int[] noteValues);

		void InitialiseCoinPaths(ref EfcoCctalkLibTypes.CCTALKLIB_INIT cctalklibInit, 
            ref EfcoCctalkLibTypes.COIN_PATH[] coinPaths);

		IntPtr CreateCoinPaths(ref EfcoCctalkLibTypes.COIN_PATH[] coinPaths);

		void NotesAccept(bool accept);

		int NotePayoutAvailable();

		int PayoutNoteValue();

		int NoteFloat();

		void NotePayout(int amount);

		void NoteRecycleCount(int maxNotes);

		void NotePayoutValue(int noteValue);

		void NotesStoreToCashbox();

		bool NoteAcceptorBusy();

		int CoinAcceptorAddress();

		int NoteAcceptorAddress();

		/// <summary>
		/// Every hopper member takes hopperIndex first, so hoppers are always addressed by index.
		/// </summary>
		int HopperAddress(int hopperIndex);

		void HopperPayoutValue(int hopperIndex, int itemValue);

		int HopperFloat(int hopperIndex);

		int HopperFloatMax(int hopperIndex);

		int HopperFloatSet(int hopperIndex, int currentLevel);

		int HopperFloatMaxSet(int hopperIndex, int maxLevel);

		void HopperPayout(int hopperIndex, int numItems);

		/// <summary>
		/// EscrowModeSet takes two flags; NoteAcceptEscrow and NoteInEscrow then act on the note
		/// held in escrow.
		/// </summary>
		void EscrowModeSet(bool escrowOn, bool autoNoteAccept);

		void NoteAcceptEscrow(bool accept);

		int NoteInEscrow();

		string BarcodeGet();

		int NotesStored(int noteValue);

		int NotePayoutPossibleValue(int payValue);

		/// <summary>
		/// CreateBlankInitialisationParameters and CreateBlankCoinPaths return the exact types that
		/// EfcoApiInitialise and EfcoApiCoinPathsSet accept, with the array length given by
		/// numberOfCoinPaths.
		/// </summary>
		EfcoApiTypes.EfcoApiInitialisationParameters CreateBlankInitialisationParameters();
		
		EfcoApiTypes.EfcoApiCoinPath[] CreateBlankCoinPaths(int numberOfCoinPaths);

		int EfcoApiInitialise(EfcoApiTypes.EfcoApiInitialisationParameters initialisationParameters);

		int EfcoApiCoinPathsSet(EfcoApiTypes.EfcoApiCoinPath[] coinPaths);
	}
}
