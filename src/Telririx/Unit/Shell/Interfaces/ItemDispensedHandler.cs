/*
 * Delegate type shared by IIO.ItemDispensed and IDispenser.ItemDispensed.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public delegate void ItemDispensedHandler(object sender, ItemDispensedArgs args);
}
