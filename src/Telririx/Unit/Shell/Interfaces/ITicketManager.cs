/*
 * Issues a TicketTransaction for a unit and amount, then records print success or failure on that
 * transaction.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface ITicketManager {
		TicketTransaction IssueTicket(string unitId, decimal amount);

		bool TicketPrintComplete(TicketTransaction ticketTransaction);

		bool TicketPrintFailed(TicketTransaction ticketTransaction);
	}
}
