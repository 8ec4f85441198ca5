/*
 * An IOU record holding its version, creation time, unit and transaction guids, money type and
 * amount, settlement details and a hash string.
 */
using System;

namespace Telririx.Unit.Shell.Interfaces
{
    public class Iou
    {
        public string Version { get; set; }

        public DateTimeOffset WhenCreated { get; set; }

        public string UnitGuid { get; set; }

        public string TransactionGuid { get; set; }

        public MoneyType MoneyType { get; set; }

        public int Amount { get; set; }

        /// <summary>
        /// Unlike WhenCreated, WhenSettled is nullable, so an IOU can exist with no settlement time
        /// set.
        /// </summary>
        public DateTimeOffset? WhenSettled { get; set; }

        public SettlementType SettlementType { get; set; }

        public int SettledAmount { get; set; }
        
        public string Hash { get; set; }
    }
}
