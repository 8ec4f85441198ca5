/*
 * A set of boolean status flags for a ticket dispenser, with a method that copies all of them at
 * once.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public class TicketDispenserStatus
    {
        public bool IsPrinterReady { get; set; }

        public bool IsHeadUp { get; set; }

        public bool IsChassisOpen { get; set; }

        public bool IsOutOfTicket { get; set; }

        public bool IsTicketLow { get; set; }

        public bool IsTicketInPrinter { get; set; }

        public bool IsTopOfForm { get; set; }

        public bool IsTicketLoaded { get; set; }

        public bool IsBarcodeCompleted { get; set; }

        public bool IsValidationCompleted { get; set; }

        public bool IsTicketInPath { get; set; }

        public bool IsPaperJammed { get; set; }

        /// <summary>
        /// MemberwiseClone copies every flag. Because all the members are bool values, the copy
        /// shares no state with the original, so later changes to either one do not affect the
        /// other.
        /// </summary>
        public TicketDispenserStatus ShallowCopy()
        {
            return (TicketDispenserStatus)MemberwiseClone();
        }
    }
}
