/*
 * Takes the same input and output mappings as IEfco and IPaylink.
 */
namespace Telririx.Unit.Shell.Interfaces {
	/// <summary>Quixant Device Interface</summary>
	public interface IQuixant {
		void AddInputMapping(InputMapping inputMapping);
		void AddOutputMapping(OutputMapping outputMapping);
	}
}
