/*
 * Holds the currency code string "GBP" in a public static field.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public class CurrencyCode
    {
        public static string GBP = "GBP";
    }
}
