using System;

namespace Telririx.Unit.Shell.Interfaces
{
    /// <summary>
    /// The timestamps are not nullable and read as DateTimeOffset.MinValue when unset, for example
    /// on an unsuccessful result.
    /// </summary>
    public class RegistrationResult
    {
        public DateTimeOffset WhenChanged { get; set; }

        public DateTimeOffset WhenRegistered { get; set; }

        public bool IsSuccessful { get; set; }

        /// <summary>
        /// Description of error / issue not suitable for display to user
        /// If the error text is suitable for display then it will be placed in RegisteredTo
        /// i.e. RegisteredTo concatenated with Information.
        /// </summary>
        public string Information { get; set; }

        public string RegisteredTo { get; set; }

        public int UnitId { get; set; }

        public int CompanyId { get; set; }

        public int AssetId { get; set; }

        public string AssetNo { get; set; }
    }
}
