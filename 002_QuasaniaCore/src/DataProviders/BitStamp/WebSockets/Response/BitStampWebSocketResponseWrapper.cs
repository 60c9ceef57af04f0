/*
 * A generic envelope for incoming WebSocket messages, holding the channel name, the event name and
 * a payload of type T read from "data". T must be a reference type, so a missing payload leaves
 * Data as null. The same wrapper serves trade, depth and order payloads.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitStamp.Models.Response;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets.Response
{
    public class BitStampWebSocketResponseWrapper<T> : IWebSocketResponse
        where T : class
    {
        private T? data;
        private string? channel;
        private string? eventType;

        [JsonProperty("data")]
        public T? Data
        {
            get => this.data;
            set => this.data = value;
        }

        [JsonProperty("channel")]
        public string? Channel
        {
            get => this.channel;
            set => this.channel = value;
        }

        [JsonProperty("event")]
        public string? Event
        {
            get => this.eventType;
            set => this.eventType = value;
        }
    }
}
