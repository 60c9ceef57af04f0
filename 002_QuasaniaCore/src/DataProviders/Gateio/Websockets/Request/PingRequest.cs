using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Request
{
    /// <summary>The keep-alive ping of a socket ("spot.ping" or "futures.ping").</summary>
    public class PingRequest
    {
        [JsonProperty("time")]
        public long Time { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }
    }
}
