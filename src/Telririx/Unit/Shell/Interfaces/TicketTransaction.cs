/*
 * A serializable record of an issued ticket. It holds the ticket number, unit, issue and
 * redemption state and times, a decimal amount, validation number, barcode, hash and an expiry
 * period in days.
 */
using System;

namespace Telririx.Unit.Shell.Interfaces
{
    [Serializable]
    public class TicketTransaction
    {
        public int TicketNo { get; set; }

        public string UnitId { get; set; }

        public DateTime WhenIssued { get; set; }

        public bool IsRedeemed { get; set; }

        /// <summary>
        /// WhenRedeemed is a plain DateTime, so a new, unredeemed ticket still carries
        /// DateTime.MinValue here; check IsRedeemed to tell whether the ticket was redeemed.
        /// </summary>
        public DateTime WhenRedeemed { get; set; }

        public decimal Amount { get; set; }

        public string ValidationNo { get; set; }

        public string Barcode { get; set; }

        public int HashCode { get; set; }

        public int ExpiryPeriodInDays { get; set; }
    }
}
