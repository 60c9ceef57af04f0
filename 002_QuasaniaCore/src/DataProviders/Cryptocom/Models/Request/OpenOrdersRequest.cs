/*
 * Optional instrument filter for open orders; when it is null, the object serializes as {}.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    public class OpenOrdersRequest
    {
        [JsonProperty(PropertyName = "instrument_name", NullValueHandling = NullValueHandling.Ignore)]
        public string InstrumentName { get; set; }
    }
}
