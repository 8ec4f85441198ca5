/*
 * A registration record for a unit. It holds hardware, MAC, Vars and BBM serial identifiers, the
 * unit guid and numeric ids, company and asset details, change and registration times, and a hash
 * string.
 */
using System;

namespace Telririx.Unit.Shell.Interfaces
{
    public class Registration
    {
        public string Version { get; set; }

        public DateTimeOffset? WhenChanged { get; set; }

        /// <summary>
        /// Typically sent in as ac->bios_serial (from Vars), but could be ac->bbm_serial
        /// </summary>
        public string HardwareSerialNumber { get; set; }

        public string MacAddress { get; set; }

        public string VarsSerialNumber { get; set; }

        public string BbmSerialNumber { get; set; }

        public string UnitGuid { get; set; }

        /// <summary>
        /// The numeric ids and the timestamps are nullable, so they can be absent while the string
        /// identifiers are filled in.
        /// </summary>
        public int? UnitID { get; set; }

        public int? CompanyID { get; set; }

        public string CompanyName { get; set; }

        public DateTimeOffset? WhenRegistered { get; set; }

        public int? AssetID { get; set; }

        public string AssetNo { get; set; }

        public string Hash { get; set; }
    }
}
