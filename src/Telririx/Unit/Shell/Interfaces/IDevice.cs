// IDevice.cs
//
namespace Telririx.Unit.Shell.Interfaces {
	/// <summary> Interface for all driver level components.
	/// </summary>
	public interface IDevice {
		/// <summary>devivce status event.</summary>
		event DeviceStatusChangedHandler DeviceStatusChanged;

		/// <summary>Id</summary>
		int Id {get;}

		/// <summary>Name</summary>
		string Name {get;}

		/// <summary>Device type.</summary>
		DeviceType Type {get;}

		/// <summary>Manufacturer and model designation.</summary>
		DeviceModel Model {get;}

		/// <summary>Device that underlies this one if it is a soft device.</summary>
		IDevice ParentDevice {get; set;}

		/// <summary>
		/// Firmware or driver version text, set once it has been read from the device.
		/// </summary>
		string Version{get;set;}

		/// <summary>Device status.</summary>
		DeviceStatus Status {get; set;}

		string State {get;}

		/// <summary>
		/// IsFunctional reports a working device; IsUsable also requires it to be enabled for use
		/// now.
		/// </summary>
		bool IsFunctional();

		bool IsUsable();

		void Start();

		void Stop();
	
		/// <summary>
		/// Polled periodically to advance the device state; devices do no background work without
		/// it.
		/// </summary>
		void Pump();

		void Enable();
	}
}
