using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Xml;
using System.Web.Services;

using Telririx.Unit.Shell.CommonTypes;
using Telririx.Utilities;
using Telririx.Unit.Shell.Interfaces;
using Telririx.Models;
using Telririx.Models.Blackbox;
using Telririx.Domain.Dtos;

namespace Telririx.Unit.Shell.Interfaces {
	/// <summary>Interface to this Ebox Software instance.</summary>
	public interface IShell {
		/// <summary>The Id of this unit.</summary>
		string UnitId { get; }

		/// <summary>SSD Serial Number</summary>
		String SsdSerialNo { get; }

		/// <summary>Edition of software.</summary>
		Edition Edition {get;}

		/// <summary>Version of this Ebox Software instance.</summary>
		Version ShellVersion {get;}

        /// <summary>Get the IOList version.</summary>
        String GetIOVersion();

        /// <summary>Software edition supported by this unit.</summary>
        String SoftwareEdition {get;}

		/// <summary>Version of the menu manager.</summary>
		String MenuVersion {get;}

		/// <summary>Gets or sets the licence message.</summary>
		String LicenceMessage {get;}

		/// <summary>Gets the name of the HD volume.</summary>
		string GetHDVolumeName();

		/// <summary>Gets or sets the error reason.</summary>
		string ErrorReason { get; set; }

		/// <summary>Revert to previous mode.</summary>
		void RevertMode();

		/// <summary>Get the game configuration XML.</summary>
		string GetAppSettings(int clientNo);

		/// <summary>Activate a game.</summary>
		bool Launch(string appId);

		/// <summary>Notify a new play.</summary>
		void NewPlay(string appId, int pId, int spent);
	
		/// <summary>
		/// Each NewPlay for an appId and pId is followed by an EndPlay; won is in pence.
		/// </summary>
		void EndPlay(string appId, int pId, int won);

		void Spend(string appId, int pId, int spend);

		void Award(string appId, int pId, int award);

		/// <summary>
		/// Returns false when the machine cannot go inactive now.
		/// </summary>
		bool Inactive(string appId);

		void Active(string appId);

		/// <summary>The status of the GPTSSU component.</summary>
		string GetSmartcardStatus();

        /// <summary>Get time when heartbeat was sent</summary>
        DateTime GetWhenHeartbeatSent();

        /// <summary>Get time when heartbeat was received</summary>
        DateTime GetWhenHeartbeatReceived();

        /// <summary>
        /// Status and reason text for the network link.
        /// </summary>
        string GetNetworkStatus();

        string GetNetworkReason();

        String GetExternalIP();

        GptSsuConfiguration GetGptSsuConfiguration();

		/// <summary>
		/// Barcode, pin and withdraw calls go to the remote service and return its response
		/// objects.
		/// </summary>
		ValidateBarcodeResponse ValidateBarcode(string barcode);

		RedeemBarcodeResponse RedeemBarcode(string barcode);

		ValidatePinResponse ValidatePin(string pin);

		/// <summary>
		/// amount is decimal here, unlike the int pence elsewhere.
		/// </summary>
		WithdrawFundsResponse WithdrawFunds(string pin, decimal amount);

        /// <summary>
        /// Returns up to qty events starting at firstId.
        /// </summary>
        List<CoreEventLogItem> GetEventsById(long firstId, int qty);

		List<CoreEventLogItem> GetEventsForErrorLog(int qty);

		string HomeRoot {get;}

		IWallet Wallet{get;}

		IIO IO {get;}

		IContent Content {get;}

		ICabinet Cabinet {get;}

		IBlackbox Blackbox {get;}

		ILogger Logger {get;}	
	
		IGameServerHost GameServerHost {get;}

		IMediaPlayer MediaPlayer {get;}

		ISettings Settings {get;}

		IItemStoreManager ItemStoreManager {get;}

        ITicketManager TicketManager {get;}

		IServiceManager ServiceManager {get;}

        IMenuManager MenuManager {get;}

		IPaths Paths {get;}

		IAttractMode AttractMode {get;}

		ILightingController LightingController {get;}

        /// <summary>Gets the RegistrationManager</summary>
        IRegistrationManager RegistrationManager { get; }
	
		/// <summary>
		/// The mode the machine should be in given the current doors, keys and errors.
		/// </summary>
		ModeSetting ModeRequired();

		/// <summary>
		/// Clears the stored variables on the next restart rather than at once.
		/// </summary>
		void RequestClearVars();

		/// <summary>
		/// Returns the id of the new event.
		/// </summary>
		long CreateCoreEvent(CoreEvent coreEvent);

		long CreateCashflowEvent(String msg);

		/// <summary>
		/// Routes a user interface request to the shell and returns its reply.
		/// </summary>
		UifResponse UifRequest(UifRequest uifRequest);

		/// <summary>
		/// Ends the current mode and starts newMode.
		/// </summary>
		void ChangeMode(ModeSetting newMode);

        /// <summary>
        /// Creates a new printer each call; the caller must Open it before Print.
        /// </summary>
        ITicketDispenser CreateTicketDispenser();

        /// <summary>Restore from Backup</summary>
        void SetRestoreFromBackup();

        /// <summary>
        /// True when an error condition blocks play.
        /// </summary>
        bool ErrorCheck();

        void SaveData();

        /// <summary>
        /// Hide and Show the shell window; RedoFullScreen restores full-screen layout.
        /// </summary>
        void Hide();

        void Show();

        void RedoFullScreen();

        /// <summary>
        /// guid identifies the collection in the report.
        /// </summary>
        XmlDocument CreateCollectionReport(Guid guid);

        void CreateCollectionCoreEvent();

        /// <summary>
        /// The serial data link reporting to the host; see SendDataportLogon.
        /// </summary>
        IDataport Dataport { get; }

        /// <summary>
        /// Raw bytes that identify the machine to the dataport.
        /// </summary>
        byte[] PrimaryMachineCode { get; }

        byte[] SecondaryMachineCode { get; }

        void SendDataportLogon();

        /// <summary>
        /// True in show mode.
        /// </summary>
        bool IsShowMode();

        string GetLiveMenuAsString();

        /// <summary>
        /// Used only for GPT manufacturer requests.
        /// </summary>
        IGptManufacturerApi GptManufacturerApi { get; }
	}
}
