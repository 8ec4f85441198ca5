/*
 * A record of one cashout, keyed by a Guid. It holds the value requested, the total dispensed, and
 * the dispensed value split by coins, notes, tickets and e-money.
 */
using System;

namespace Telririx.Unit.Shell.Interfaces
{
    public class CashoutTransaction
    {
        public Guid Guid { get; set; }

        public int TotalValueRequested { get; set; }

        public int TotalValueDispensed { get; set; }

        public int TotalValueOfCoinsDispensed { get; set; }

        public int TotalValueOfNotesDispensed { get; set; }

        public int TotalValueOfTicketsDispensed { get; set; }

        public int TotalValueOfEMoneyDispensed { get; set; }
    }
}
