/*
 * Minimal websocket message holding only an id and a type, written by Newtonsoft under lowercase
 * keys.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Websockets.Request
{
    public class PingRequest
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
