/*
 * A response shape holding a status code, a status message and a list of operator entries.
 */
using System.Collections.Generic;

namespace Telririx.Unit.Shell.Interfaces
{
    public class GptManufacturerOperatorsResponse
    {
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public List<GptManufacturerOperatorsPayloadItem> Payload;
    }
}
