/*
 * Settings for a switchable feature: an enabled flag, several directory and root paths, asset,
 * operator and machine-type tokens, and the connection settings for the remote API.
 */
namespace Telririx.Unit.Shell.Interfaces
{
    public class GptSsuConfiguration
    {
        public bool Enabled { get; set; }

        public string StaticDirectory { get; set; }

        public string DynamicDirectory { get; set; }

        public string TempDirectory { get; set; }

        public string VarsRoot { get; set; }

        public string AssetToken { get; set; }

        public string OperatorToken { get; set; }

        public string MachineTypeToken { get; set; }

        public GptManufacturerApiConnectionProperties GptManufacturerApiConnectionProperties { get; set; }
    }
}
