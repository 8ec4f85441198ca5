/*
 * Takes input and output mappings and runs a firmware update from a root and file name, returning
 * an int.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface IPaylink	{
		int FirmwareUpdate(string rootName, string fileName);
		void AddInputMapping(InputMapping inputMapping);
		void AddOutputMapping(OutputMapping outputMapping);
	}
}
