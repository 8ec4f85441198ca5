/*
 * Extends IDevice with one Send method per reported event: doors, machine codes, cash movements,
 * floats, hand pays, security meters, stakes, faults, peripherals, games, menus and cashless
 * amounts. Configure takes the primary machine code as bytes, and the port reports its name and
 * counts of messages sent, acknowledged and negatively acknowledged.
 */
using System;

namespace Telririx.Unit.Shell.Interfaces {
    /// <summary>Serial device that provides secure communication between sysyem and host</summary>
	public interface IDataport : IDevice {
        string PortName { get; }

        int NumOfMessagesSent { get; }

        int NumOfAcks { get; }

        int NumOfNaks { get; }

        /// <summary>
        /// Configure and SendPrimaryMachineCode both take the code as a raw byte array;
        /// SendSecondaryMachineCode takes the second code the same way.
        /// </summary>
        void Configure(byte[] primaryMachineCode);

        void SendDoorStates(bool isCDORClosed, bool isSDORClosed);

        void ConfirmDoorStates();

        /// <summary>
        /// Pairs with ConfirmDoorStates, giving the remaining confirmation time as an int.
        /// </summary>
        int GetConfirmDoorStatesTimeRemaining();

        void SendCDOR(bool isDoorClosed);

        void SendSDOR(bool isDoorClosed);

        void SendPrimaryMachineCode(byte[] primaryMachineCode);

        void SendSecondaryMachineCode(byte[] secondaryMachineCode);

        void SendVtp(int n);

		void SendCashIn(int value, bool isFloat);

        void SendCashOut(int value);

        void SendCashRefill(int value);

        /// <summary>
        /// Reports a value and a level together, with a flag for whether a refloat happened.
        /// </summary>
        void SendFloatLevel(int value, int level, bool wasRefloated);

        void SendHandPay(int pence);

        void SendSecurityMeter(int securityDeviceId, int securityDeviceFingerprint, int meterId, int meterValue);

        void SendSingleGameStakeValue(int pence);

        /// <summary>
        /// One message carries two numeric codes, a text description and an isCritical flag.
        /// </summary>
        void SendFaultReport(int bactaAlarmCode, int supplementaryCode, string faultString, bool isCritical);

		/// <summary>
		/// Identifiers here are strings, and so is targetPercentage in SendGameIdentification, so
		/// callers format numbers before sending.
		/// </summary>
		void SendPeripheralDeviceFitted(DataportDeviceType dataportDeviceType, string manufacturerCode, 
			string modelIdentifier, string firmwareVersion, string serialNumber);

		void SendGameIdentification(int gamePosition, bool isEnabled, string gameIdentifier, string softwareVersion, 
			string targetPercentage, int stake, DateTime lastEnabledDateTime);

        void SendGameSelected(int gamePosition, string gameIdentifier);

        void SendAmountWon(int amount);

        void SendMenuInformation(int menuStyle, string bactaMenuVersion);

        void SendCashlessIn(int value);

        void SendCashlessOut(int value);
    }
}
