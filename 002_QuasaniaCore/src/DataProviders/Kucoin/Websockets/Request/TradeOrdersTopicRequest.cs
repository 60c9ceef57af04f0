/*
 * Websocket message for the trade-orders topic; Newtonsoft writes each property under its
 * lowercase key, with PrivateChannel sent as a string value.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Websockets.Request
{
    public class TradeOrdersTopicRequest
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("topic")]
        public string Topic { get; set; }

        [JsonProperty("privateChannel")]
        public string PrivateChannel { get; set; }

        [JsonProperty("response")]
        public bool Response { get; set; }
    }
}
