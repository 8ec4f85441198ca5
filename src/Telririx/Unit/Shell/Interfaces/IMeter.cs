/*
 * A meter device with counters addressed by byte index.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface IMeter : IDevice {
		void CounterAdd(byte index, int amount);

		int GetCounterValue(byte index);
	}
}
