/*
 * Opens a port with a setup string, reports port state, prints a CashoutVoucher and reads status.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface ITicketDispenser {
		int Open(string portName, string setup);
         
		long PortState();
         
		int Print(CashoutVoucher cashoutVoucher);
         
		int ReadStatus(TicketDispenserStatus ticketDispenserStatus);
	}
}
