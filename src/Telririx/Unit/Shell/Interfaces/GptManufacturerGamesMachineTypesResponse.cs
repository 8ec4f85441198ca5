/*
 * The JSON response shape holding a status code, a status message and a list of machine types.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Telririx.Unit.Shell.Interfaces
{
    public class GptManufacturerGamesMachineTypesResponse
    {
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        /// <summary>
        /// Json.NET reads the JSON key "payload" into this public field and writes the field back
        /// under that key.
        /// </summary>
        [JsonProperty(PropertyName = "payload")]
        public List<GptManufacturerGamesMachineType> GptManufacturerGamesMachineTypes;
    }
}
