/*
 * Accepts input and output mappings, exposes the underlying IEfcoLib, and reports int totals for
 * coins, notes and e-money in and out.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public interface IEfco	{
		void AddInputMapping(InputMapping inputMapping);

		void AddOutputMapping(OutputMapping outputMapping);

		IEfcoLib EfcoLib {get;}

		int TotalCoinIn {get;}

		int TotalNoteIn {get;}

		int TotalCoinOut {get;}

		int TotalNoteOut {get;}

		int TotalEMoneyIn {get;}

		int TotalEMoneyOut {get;}
	}
}
