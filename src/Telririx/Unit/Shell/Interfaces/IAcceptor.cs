/*
 * Describes a payment acceptor device: its item list, per-item enable and routing, escrow mode,
 * and events for accepted and escrowed items.
 */
using System.Collections.Generic;

namespace Telririx.Unit.Shell.Interfaces
{
    public interface IAcceptor : IDevice
    {
        event ItemAcceptedHandler ItemAccepted;
        event ItemEscrowedHandler ItemEscrowed;

        List<AcceptorItem> AcceptorItems { get; set; }
        /// <summary>
        /// Each item gets separate cashbox and dispenser paths and item stores, plus its own value
        /// and credit.
        /// </summary>
        AcceptorItem CreateAcceptorItem(AcceptorItemType type, int id, int value, int credit, int cashboxPath, int dispenserPath, bool disabled, IItemStore cashboxItemStore, IItemStore dispenserItemStore);

        void ConfigureMasterEnable(bool enable);
        void ConfigureAcceptorItemEnable(AcceptorItem item, bool enable);
        void ConfigureAcceptorItemPath(AcceptorItem item, int path);
        /// <summary>
        /// Sets enable and path in one call, combining the two single-setting methods above.
        /// </summary>
        void ConfigureAcceptorItem(AcceptorItem item, bool enable, int path);

        void AcceptItem();
        void ReturnItem();
        void SetTicketValue(decimal value);
        bool SetEncryptionKey(string key);
        void SetEscrowMode(bool enabled);
    }
}
