/*
 * Optional instrument filter for positions; null leaves the key out entirely.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    public class PositionRequest
    {
        [JsonProperty("instrument_name", NullValueHandling = NullValueHandling.Ignore)]
        public string InstrumentName { get; set; }
    }
}
