/*
 * A store holds a count, a total value and a capacity, changed in bulk or per ItemType. It has
 * Load, Save and Clear, and raises ItemStoreChanged.
 */
namespace Telririx.Unit.Shell.Interfaces {
	/// <summary>
	/// Classes that store cash implement this interface.
    /// </summary>
    /// <seealso cref="Telririx.Unit.Shell.Interfaces.IItemStoreManager" />
	public interface IItemStore	{
	
		event System.EventHandler ItemStoreChanged;

		int Id{get;}

		string Name {get;}

		bool Refloated {get; set;}

		int MaxItems {get; set;}
		
		int NumItems {get; set;}

		int ValItems {get; set;}

		void AddItems(int numItems, int valItems);

		void SubItems(int numItems, int valItems);

		void Load();

		void Save();

		void Clear();

		/// <summary>
		/// The ItemType overloads name their second number totalValue, the value of all numItems
		/// items, not a per-item value.
		/// </summary>
		void SetItems(ItemType itemType, int numItems, int totalValue);

		void AddItems(ItemType itemType, int numItems, int totalValue);

        ItemTypeStore GetItemTypeStoreByValue(int value);
	}
}
