/*
 * Defines the shared enums that name payment device kinds, models, item types, dispenser items,
 * device statuses and meter statuses.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    #region Enums

    /// <summary>
    /// No explicit values, so Unknown is 0 and is what an unset field of this type holds.
    /// </summary>
    public enum AcceptorItemType
    {
        Unknown,
        Coin,
        Note,
        Barcode,
        EMoney
    }

    /// <summary>
    /// Values are fixed from 0 to 9, and None = 0 is also the default, so reordering members does
    /// not change their numbers.
    /// </summary>
    public enum DataportDeviceType
    {
        None = 0,
        Unspecified = 1,
        Hopper = 2,
        CoinMech = 3,
        NoteAcceptor = 4,
        NoteAcceptorWithRecycler = 5,
        NoteAcceptorWithPrinter = 6,
        Printer = 7,
        LicencingKey = 8,
        TitoCashlessHub = 9
    }

    /// <summary>
    /// No explicit values, so each model's number is its position; inserting a member shifts every
    /// later number and changes what any stored numeric value means.
    /// </summary>
    public enum DeviceModel
    {
        PAYLINK,
        GWHPAYLINK,
        PAYLINK_COINACCEPTOR,
        PAYLINK_COINDISPENSER,
        PAYLINK_NOTEACCEPTOR,
        PAYLINK_NOTERECYCLER,
        PAYLINK_METER,
        QXI200,
        GBA_GV1,
        FL_GEN2,
        ITL_NV9,
        ITL_NV11,
        MCL_SCH3,
        MCL_SR5I,
        CCTALK,
        COMPORT,
        OLGA,
        GWHPAYLINK_COINACCEPTOR,
        GWHPAYLINK_COINDISPENSER,
        GWHPAYLINK_NOTEACCEPTOR,
        GWHPAYLINK_NOTERECYCLER,
        GPTCASHLESS_CONTROLLER,
        GPT_SSU_CONTROLLER,
        EFCO,
        EFCO_COINACCEPTOR,
        EFCO_COINDISPENSER,
        EFCO_NOTERECYCLER,
        EFCO_NV22_NOTERECYCLER,
        EPIC950
    }

    /// <summary>
    /// Numbered by position from Unknown = 0, so the default is Unknown and adding a member
    /// anywhere but the end renumbers those after it.
    /// </summary>
    public enum DeviceStatus
    {
        Unknown,
        Stopping,
        Stopped,
        Closing,
        Closed,
        Configuring,
        Updating,
        Resetting,
        Offline,
        Missing,
        Faulty,
        Starting,
        Opened,
        Initializing,
        Initialized,
        Idle,
        Ready,
        Restart,
        Restarting,
        Busy,
        Fatal,
        Accepting,
        Escrowed,
        Stacking,
        Returning,
        Stacked,
        Returned,
        Dispense,
        DispensePending,
        Dispensing,
        Dump,
        Dumping,
        PlatenUp,
        PaperOut,
        PleaseTake,
        Jammed,
        NotRegistered,
        Registering
    }

    public enum DeviceType
    {
        INTERFACER,
        ACCEPTOR,
        DISPENSER,
        METER,
        CCTALK_INTERFACER,
        COM_INTERFACER,
        DATAPORT
    }

    public enum DispenserItemType
    {
        Coin,
        Note,
        Ticket,
        EMoney
    }

    /// <summary>
    /// OK is 1, INITIALISING 0 and failures negative; the default is INITIALISING, and no member
    /// uses -3.
    /// </summary>
    public enum EMeterStatusSetting
    {
        OK = 1,
        INITIALISING = 0,
        MISSING = -1,
        DIED = -2,
        UNKNOWN = -4
    }

    #endregion
}
