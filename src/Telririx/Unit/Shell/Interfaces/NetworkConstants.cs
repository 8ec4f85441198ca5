/*
 * Holds one integer offset as a public static field; because it is not const, it can be reassigned
 * at run time.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public class NetworkConstants
    {
        // https://msdn.microsoft.com/en-us/library/windows/desktop/ms706675(v=vs.85).aspx
        public static int WIFI_ERROR_OFFSET = 1879048192;         // 0x70000000
    }
}
