using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>
    /// A message of Gate's v4 websocket: the channel, the event ("subscribe", "update", "pong")
    /// and the channel's result.
    /// </summary>
    public class GateIoWebSocketResponse<T> : IWebSocketResponse
    {
        [JsonProperty("time")]
        public long Time { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("event")]
        public string Event { get; set; }

        [JsonProperty("result")]
        public T Result { get; set; }
    }
}
