namespace Telririx.Unit.Shell.Interfaces {
    using System;


    /// <summary>
    /// CashlessController interface
    /// </summary>
    public interface ICashlessController {
        /// <summary>
        /// Cashout requested event.
        /// </summary>
        event EventHandler CashoutRequested;
        /// <summary>
        /// Confirm a desposits status.
        /// </summary>
        void ConfirmDeposit(bool success, CashlessMeterState cashlessMeterState);
        /// <summary>
        /// Update the cashless meters.
        /// </summary>
        void UpdateMeters(CashlessMeterState cashlessMeterState);
    }
}
