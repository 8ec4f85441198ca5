/*
 * A serializable record holding a unit id, an initial host key and an integer hash code.
 */
using System;

namespace Telririx.Unit.Shell.Interfaces
{
    [Serializable]
    public class BgbConfiguration
    {
        public string UnitId { get; set; }

        public string InitialSystemHostKey { get; set; }

        public int HashCode { get; set; }
    }
}
