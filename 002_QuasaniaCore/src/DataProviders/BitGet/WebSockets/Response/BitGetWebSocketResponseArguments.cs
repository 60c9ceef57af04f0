/*
 * Maps the arg object in each BitGetResponse; unlike the request Argument, it has no coin field
 * and does not skip null values.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response
{
    public class BitGetWebsocketResponseArguments
    {
        [JsonProperty("instType")]
        public string InstType { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("instId")]
        public string InstrumentId { get; set; }
    }
}
