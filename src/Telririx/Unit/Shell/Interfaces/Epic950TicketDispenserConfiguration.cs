/*
 * Settings for a ticket dispenser: a port name, a setup string and the dispenser instance.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public class Epic950TicketDispenserConfiguration
    {
        public string PortName { get; set; }

        public string Setup { get; set; }

        public ITicketDispenser TicketDispenser { get; set; }
    }
}
