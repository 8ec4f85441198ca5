/*
 * Item codes pack a currency bit, a class bit and a number into one int.
 */
namespace Telririx.Unit.Shell.Interfaces {
	public delegate void ItemAcceptedHandler(object sender, ItemAcceptedArgs args);

	public enum ItemClassMask : int {
		Coin = 0x00010000,
		Note = 0x00020000,
		Ticket = 0x00040000,
		EMoney = 0x00080000,
    }

	public enum ItemCurrencyMask : int {
		GBP = 0x01000000,
    }

	/// <summary>
	/// Example: GB000010 is 0x0101000a, which is 0x01000000 (GBP) plus 0x00010000 (Coin) plus 0x0a
	/// (10); GB000500 uses 0x00020000 (Note) with 0x1F4 (500).
	/// </summary>
	public enum ItemCode : int{
		Unknown = -1,
		Unused = 0,
		GB000001 = 0x01010001,
		GB000002 = 0x01010002,
		GB000005 = 0x01010005,
		GB000010 = 0x0101000a,
		GB000020 = 0x01010014,
		GB000050 = 0x01010032,
		GB000100 = 0x01010064,
		GB000200 = 0x010100C8,
		GB000500 = 0x010201F4,
		GB001000 = 0x010203E8,
		GB002000 = 0x010207D0,
		GB005000 = 0x01021388,
    }
}
