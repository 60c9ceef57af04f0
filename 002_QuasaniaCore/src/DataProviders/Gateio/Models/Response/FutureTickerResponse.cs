using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Models.Response
{
    /// <summary>The ticker of a futures contract; numbers arrive as text.</summary>
    public class FutureTickerResponse
    {
        [JsonProperty("contract")]
        public string Contract { get; set; }

        [JsonProperty("last")]
        public string Last { get; set; }

        [JsonProperty("volume_24h")]
        public string Volume24h { get; set; }
    }
}
