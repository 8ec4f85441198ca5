/*
 * Creates item stores from an id, name and capacity, lists them in ItemStores, and adds to,
 * subtracts from, sets or caps a given store, raising ItemStoreChanged.
 */
namespace Telririx.Unit.Shell.Interfaces {
    using System;
    using System.Collections.Generic;
    public interface IItemStoreManager {
        event System.EventHandler ItemStoreChanged;

        List<IItemStore> ItemStores {get;}

		IItemStore CreateItemStore(int id, String name, int maxItems);

        void AddItemStore(IItemStore itemStore, int numItems, int valItems);

        void SubItemStore(IItemStore itemStore, int numItems, int valItems);

        void SetItemStore(IItemStore itemStore, int numItems, int valItems);

        void SetItemStoreLimit(IItemStore itemStore, int maxItems);
	}
}
