/*
 * Central IO contract: events for accepted, escrowed and dispensed items, input changes, cash in
 * and out, payout completion, and acceptor and dispenser status. Initialize takes a vars root,
 * inputs and outputs are read whole, and the device list can gain soft devices created under a
 * parent device.
 */
namespace Telririx.Unit.Shell.Interfaces {
	using System;
    using System.Collections.Generic;

	public interface IIO	{
		event ItemAcceptedHandler ItemAccepted;

		event ItemEscrowedHandler ItemEscrowed;

		event ItemDispensedHandler ItemDispensed;

		event InputsChangedHandler InputsChanged;

		event CashInHandler CashInserted;

		event CashOutHandler CashDispensed;

		event PayCompletedHandler PayCompleted;

		event CoinAcceptorStatusHandler CoinAcceptorStatusChanged;

		event NoteAcceptorStatusHandler NoteAcceptorStatusChanged;

		event CoinDispenserStatusHandler CoinDispenserStatusChanged;	

		void Initialize(string varsRoot);

		void Dispose();
		
		void Start();

		void Stop();

		/// <summary>
		/// Inputs come back as one uint and outputs as one ulong, while GetOutput reads a single
		/// entry by index as a byte.
		/// </summary>
		uint GetInputs();

		ulong GetOutputs();

		byte GetOutput(int i);

		void SetOutputState(short outputNo, byte state);

		void SetPhysicalOutput(int outputNumber);

		void UnsetPhysicalOutput(int outputNumber);

		int PayStart(int coins);

		CoinAcceptor GetCoinAcceptor();

		NoteAcceptor GetNoteAcceptor();

		int SetDeviceKey(string key);

		PayStatus GetCoinDispenserStatus(int id);

        /// <summary>
        /// Counters are addressed by a byte id, the same type IMeter uses for its index.
        /// </summary>
        int GetCounterValue(byte id);

		void CounterAdd(byte id, int amount);

		DispenseResult Dispense(DispenseArgs dispenseArgs);

        List<IDevice> Devices { get; }

        void RemoveSoftDevices();

        /// <summary>
        /// Takes a parent device and an untyped configuration object, so each device type unpacks
        /// its own configuration.
        /// </summary>
        IDevice CreateDevice(DeviceType deviceType, DeviceModel deviceModel, string name, IDevice parentDevice, Object configuration);

        IIOHost IOHost { get; set; }
    }
}
