/*
 * Delegate type for IIO.ItemEscrowed, carrying ItemEscrowedArgs.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public delegate void ItemEscrowedHandler(object sender, ItemEscrowedArgs args);
}
