/*
 * Generic envelope for private KuCoin WebSocket pushes: the metadata is read as strings, and the
 * payload under data is deserialized into whatever type T the caller picks.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    public class KucoinPrivateWebsocketResponse<T> : IWebSocketResponse
    {
        [JsonProperty("topic")]
        public string Topic { get; set; }

        /// <summary>
        /// With Ignore, these keys are dropped when null on serialization, and a JSON null leaves
        /// the property untouched on deserialization.
        /// </summary>
        [JsonProperty("type",
            NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonProperty("subject",
            NullValueHandling = NullValueHandling.Ignore)]
        public string Subject { get; set; }

        [JsonProperty("id",
            NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty("userId",
            NullValueHandling = NullValueHandling.Ignore)]
        public string UserId { get; set; }

        [JsonProperty("channelType",
            NullValueHandling = NullValueHandling.Ignore)]
        public string ChannelType { get; set; }

        [JsonProperty("data")]
        public T Data { get; set; }
    }
}
