/*
 * Data for a cashout voucher: its value as an integer in pence, plus text fields for validation,
 * voucher, machine and barcode numbers, venue, amounts and expiry.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public class CashoutVoucher
    {
        public int ValueInPence { get; set; }

        public string ValidationNumber { get; set; }

        public string EstablishmentName { get; set; }
        public string StreetAddress { get; set; }
        public string City { get; set; }
        /// <summary>
        /// Date and Time are plain strings, so no format is enforced here.
        /// </summary>
        public string Date { get; set; }
        public string Time { get; set; }

        public string VoucherNumber { get; set; }
        public string AlphabeticAmount { get; set; }
        public string NumericAmount { get; set; }
        public string Expiration { get; set; }
        public string MachineNumber { get; set; }
        public string BarcodeNumber { get; set; }
    }
}
