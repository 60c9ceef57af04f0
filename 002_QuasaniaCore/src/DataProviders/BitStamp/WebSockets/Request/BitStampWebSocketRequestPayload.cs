/*
 * Builds the JSON message sent over the WebSocket, holding an event name and a data object with a
 * channel and an optional auth value. Auth is left out of the JSON entirely when it is null.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets.Request
{
    public class BitStampWebSocketRequestPayload
    {
        /// <summary>
        /// Stored as eventName because "event" is a C# keyword; the JsonProperty attribute still
        /// writes the key as "event".
        /// </summary>
        private string eventName;
        private Data data;

        [JsonProperty("event")]
        public string Event
        {
            get => this.eventName;
            set => this.eventName = value;
        }

        [JsonProperty("data")]
        public Data Data
        {
            get => this.data;
            set => this.data = value;
        }
    }

    public class Data
    {
        private string channel;
        private string? auth;

        [JsonProperty("channel")]
        public string Channel
        {
            get => this.channel;
            set => this.channel = value;
        }

        [JsonProperty("auth", NullValueHandling = NullValueHandling.Ignore)]
        public string? Auth
        {
            get => this.auth;
            set => this.auth = value;
        }
    }
}
