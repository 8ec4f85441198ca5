/*
 * Declares the cabinet contract: Initialize, Load and Dispose, lists of switches, outputs and
 * output mappings, tests for whether named switches are closed, a switch mask, three touchscreen
 * parameter sets, and an ICabinetHost that supplies the shell and IIO.
 */
using System.Collections.Generic;
namespace Telririx.Unit.Shell.Interfaces {
	/// <summary>Cabiinet Interface</summary>
	public interface ICabinet {
		void Initialize();
		void Dispose();
		void Load();
		List<CabinetSwitch> CabinetSwitches {get;}
		List<CabinetOutput> CabinetOutputs {get;}
		List<OutputMapping> OutputMappings {get;}

		/// <summary>
		/// All seven switch tests share one signature: a uint in, and a bool for whether that
		/// switch is closed out.
		/// </summary>
		bool ServiceDoorClosed(uint ips);
		bool CashDoorClosed(uint ips);
		bool ServiceSWClosed(uint ips);
		bool ManagersKeyClosed(uint ips);
		bool CalibrateSWClosed(uint ips);
		bool FactorySWClosed(uint ips);
		bool TopboxSWClosed(uint ips);
		uint SystemSwitchMask {get;}
		TouchscreenParameters TouchscreenConfigurationParameters {get;}
		TouchscreenParameters BasicTouchscreenCalibrationParameters {get;}
		TouchscreenParameters AdvancedTouchscreenCalibrationParameters {get;}
	/// <summary>Cabinet host property</summary>
		ICabinetHost Host {get; set;}
	}
}
