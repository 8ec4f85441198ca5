/*
 * ItemType describes one denomination of money. ItemService holds a fixed table of these and looks
 * one up by value and currency. The table has an "Unused" row with no currency, then GBP rows from
 * value 1 to 5000. Rows up to 200 are coins and rows from 500 upward are notes. In every GBP row
 * the Id equals the Value, so for example the GB0050 row has both set to 50. FindByValue scans the
 * table in order and returns the first row whose value and currency both match, or null when none
 * does.
 */
using System;

namespace Telririx.Unit.Shell.Interfaces
{
    public class ItemType
    {
        public int Id { get; set; }

        public ItemCode ItemCode { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Value is an integer amount and is the field FindByValue matches on, not Id.
        /// </summary>
        public int Value { get; set; }

        public string CurrencyCode { get; set; }

        public string Form { get; set; }
    }

    public static class ItemService
    {
        /// <summary>
        /// The table is a public static array that is not readonly, so any change a caller makes to
        /// it or its rows is seen by every later FindByValue call.
        /// </summary>
        public static ItemType[] ItemTypes =
           {
               new ItemType
               {
                   // This row has a null CurrencyCode, so FindByValue(0) with the default "GBP"
                   // does not return it, while FindByValue(0, null) does.
                   Id = 0, 
                   ItemCode = ItemCode.Unused, 
                   Name = "Unused", 
                   Value = 0,
                   CurrencyCode = null, 
                   Form = "N/A"
               },
               new ItemType
               {
                   Id = 1, 
                   ItemCode = ItemCode.GB000001, 
                   Name = "GB0001", 
                   Value = 1,
                   CurrencyCode = CurrencyCode.GBP, 
                   Form = Form.Coin
               },
               new ItemType
               {
                   Id = 2, 
                   ItemCode = ItemCode.GB000002, 
                   Name = "GB0002", 
                   Value = 2, 
                   CurrencyCode = CurrencyCode.GBP, 
                   Form = Form.Coin
               },
               new ItemType
               {
                   Id = 5, 
                   ItemCode = ItemCode.GB000005, 
                   Name = "GB0005", 
                   Value = 5,
                   CurrencyCode = CurrencyCode.GBP, 
                   Form = Form.Coin
               },
               new ItemType
               {
                   Id = 10, 
                   ItemCode = ItemCode.GB000010, 
                   Name = "GB0010",
                   Value = 10, 
                   CurrencyCode = CurrencyCode.GBP, 
                   Form = Form.Coin
               },
               new ItemType
               {
                   Id = 20, 
                   ItemCode = ItemCode.GB000020, 
                   Name = "GB0020", 
                   Value = 20,
                   CurrencyCode = CurrencyCode.GBP, 
                   Form = Form.Coin
               },
               new ItemType
               {
                   Id = 50,
                   ItemCode = ItemCode.GB000050,
                   Name = "GB0050",
                   Value = 50,
                   CurrencyCode = CurrencyCode.GBP,
                   Form = Form.Coin
               },
               new ItemType
               {
                   Id = 100, 
                   ItemCode = ItemCode.GB000100,
                   Name = "GB0100", 
                   Value = 100, 
                   CurrencyCode = CurrencyCode.GBP, 
                   Form = Form.Coin
               },
               new ItemType
               {
                   Id = 200, 
                   ItemCode = ItemCode.GB000200,
                   Name = "GB0200", 
                   Value = 200, 
                   CurrencyCode = CurrencyCode.GBP, 
                   Form = Form.Coin
               },
               new ItemType
               {
                   Id = 500, 
                   ItemCode = ItemCode.GB000500,
                   Name = "GB0500", 
                   Value = 500, 
                   CurrencyCode = CurrencyCode.GBP, 
                   Form = Form.Note
               },
               new ItemType
               {
                   Id = 1000, 
                   ItemCode = ItemCode.GB001000, 
                   Name = "GB1000", 
                   Value = 1000,
                   CurrencyCode = CurrencyCode.GBP, 
                   Form = Form.Note
               },
               new ItemType
               {
                   Id = 2000,
                   ItemCode = ItemCode.GB002000,
                   Name = "GB2000",
                   Value = 2000,
                   CurrencyCode = CurrencyCode.GBP,
                   Form = Form.Note
               },
               new ItemType
               {
                   Id = 5000, 
                   ItemCode = ItemCode.GB005000, 
                   Name = "GB5000", 
                   Value = 5000,
                   CurrencyCode = CurrencyCode.GBP, 
                   Form = Form.Note
               },
           };

        /// <summary>
        /// Array.Find returns null when nothing matches. For example, FindByValue(20) returns the
        /// GB0020 coin, FindByValue(25) returns null because no row has value 25, and
        /// FindByValue(500, "EUR") returns null. If rows ever repeated a value and currency, the
        /// earliest one in the array would win.
        /// </summary>
        public static ItemType FindByValue(int value, string currencyCode = "GBP")
        {
            // String == is an ordinal, case-sensitive comparison, so "gbp" matches no row.
            return Array.Find(ItemTypes, i => (i.Value == value) && (i.CurrencyCode == currencyCode));
        }
    }
}
