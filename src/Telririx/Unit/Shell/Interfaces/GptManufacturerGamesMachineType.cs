namespace Telririx.Unit.Shell.Interfaces
{
    /// <summary>
    /// Without JsonProperty attributes, keys must match these names. Json.NET ignores case when
    /// reading.
    /// </summary>
    public class GptManufacturerGamesMachineType
    {
        public string MachineTypeToken { get; set; }

        public string AwpTypeDescription { get; set; }

        public string MachineCategory { get; set; }

        /// <summary>
        /// Used for e.g. determining whether the bezel icon should be shown, e.g. based on a list of class names for slot machines
        /// </summary>
        public string ClassName { get; set; }

        public string DefaultMachineImageUrl { get; set; }

        public decimal DefaultMinAgeForPlay { get; set; }

        public bool OverrideMinAgeForPlay { get; set; }
    }
}
