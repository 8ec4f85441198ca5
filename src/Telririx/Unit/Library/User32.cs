/*
 * Declares enums and byte-packed structs that mirror native Windows types, plus the restart
 * choices a caller can pick from.
 */
using System.Runtime.InteropServices;

namespace Telririx.Unit.Library
{
    internal enum EDataFlow
    {
        eRender = 0,
        eCapture = 1,
        eAll = 2,
        EDataFlow_enum_count = 3
    }

    internal enum ERole
    {
        eConsole = 0,
        eMultimedia = 1,
        eCommunications = 2,
        ERole_enum_count = 3
    }

    /// <summary>
    /// Sequential layout with Pack = 1 keeps the two ints back to back with no padding, 8 bytes in
    /// all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct LUID
    {
        public int LowPart;
        public int HighPart;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct LUID_AND_ATTRIBUTES
    {
        public LUID pLuid;
        public int Attributes;
    }

    /// <summary>
    /// Privileges holds one entry inline rather than an array, so the struct describes exactly one
    /// privilege: 4 + 8 + 4 = 16 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TOKEN_PRIVILEGES
    {
        public int PrivilegeCount;
        public LUID_AND_ATTRIBUTES Privileges;
    }

    /// <summary>
    /// Values do not follow declaration order, and Suspend and Hibernate are negative, unlike the
    /// 0, 1, 2 and 8 of the others.
    /// </summary>
    public enum RestartOptions
    {
        LogOff = 0,

        Reboot = 2,

        ShutDown = 1,

        PowerOff = 8,

        Suspend = -1,

        Hibernate = -2
    }
}
