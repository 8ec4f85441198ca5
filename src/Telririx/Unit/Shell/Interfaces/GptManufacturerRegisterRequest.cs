/*
 * A request body that pairs the API connection settings with a register message string.
 */
using Newtonsoft.Json;

namespace Telririx.Unit.Shell.Interfaces
{
    public class GptManufacturerRegisterRequest
    {
        /// <summary>
        /// Json.NET reads and writes this property under the key "connectionProperties".
        /// </summary>
        [JsonProperty(PropertyName = "connectionProperties")]
        public GptManufacturerApiConnectionProperties GptManufacturerApiConnectionProperties { get; set; }

        public string RegisterMessage { get; set; }
    }
}
