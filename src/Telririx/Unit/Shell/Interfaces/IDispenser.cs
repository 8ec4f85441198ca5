/*
 * A dispenser is an IDevice holding DispenserItem entries, each made with a type, id, value and
 * backing IItemStore. Counts are read, capped and set by item id, and Dispense returns a result
 * and raises ItemDispensed.
 */
namespace Telririx.Unit.Shell.Interfaces {
    using System.Collections.Generic;


    /// <summary>
    /// Dispenser class
    /// </summary>
	public interface IDispenser : IDevice {
		event ItemDispensedHandler ItemDispensed;

		List<DispenserItem> DispenserItems {get; set;}

        DispenserItem CreateDispenserItem(DispenserItemType type, int id, int value, IItemStore dispenserItemStore);

		DispenseResult Dispense(DispenseArgs dispenseArgs);

		int GetMaxItems(int itemId);

		int GetNumItems(int itemId);

		void SetNumItems(int itemId, int nitems);

        DispensabilityResult DetermineDispensability(object dispensabilityObject);
	}
}
