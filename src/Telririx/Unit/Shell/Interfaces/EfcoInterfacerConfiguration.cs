/*
 * Settings holding an address plus one acceptor and one dispenser each for coins, notes and
 * e-money, all stored as interface references.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public class EfcoInterfacerConfiguration
    {
        public string Address { get; set; }

        public IAcceptor CoinAcceptor { get; set; }

        public IDispenser CoinDispenser { get; set; }

        public IAcceptor NoteAcceptor { get; set; }

        public IDispenser NoteDispenser { get; set; }

        public IAcceptor EMoneyAcceptor { get; set; }

        public IDispenser EMoneyDispenser { get; set; }
    }
}
