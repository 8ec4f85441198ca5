namespace Telririx.Unit.Shell.Interfaces {
	/// <summary>Interface for a service.</summary>
	public interface IServiceManager {
		/// <summary>
		/// Registers an item shown in the service menu.
		/// </summary>
		void AddServiceItem(ServiceItem item);
	}
}
