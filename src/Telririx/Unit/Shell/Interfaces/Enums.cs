/*
 * Defines the coin acceptor status codes and the category and source tags for core events.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    #region CoinAcceptor Enums

    /// <summary>
    /// OK is 1 and INITIALISING 0; every other setting is negative, so any value below zero marks a
    /// problem state.
    /// </summary>
    public enum CoinAcceptorStatusSetting
    {
        OK = 1,
        INITIALISING = 0,
        MISSING = -1,
        DEAD = -2,
        DISABLED = -3,
        INHIBITED = -4,
        FRAUD = -5,
        BUSY = -6,
        FAULT = -7,
        UNKNOWN = -8
    }

    #endregion

    #region Core Enums

    /// <summary>
    /// No explicit values, so UNKNOWN is 0 and is the default.
    /// </summary>
    public enum CoreCategory
    {
        UNKNOWN,
        ERROR,
        WARNING,
        INFO,
        STATE,
        EXCEPTION,
        TRACE,
        CASHFLOW,
        OTM,
        APM,
        SUMMARY,
        PAYOUT,
        PLAY,
        COLLECTION
    }

    public enum CoreSource
    {
        UNKNOWN,
        CORE,
        SERVICE,
        WALLET,
        BB,
        BOOT,
        IO,
        EXIT,
        METER,
        CLOCK,
        LIVE,
        DEMO,
        CONTENT,
        APM,
        ERRLOG,
        MANAGER
    }

    #endregion
}
