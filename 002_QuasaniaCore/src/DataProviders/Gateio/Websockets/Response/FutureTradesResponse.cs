using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>A futures trade of the futures.trades channel: size in contracts, negative for a sell.</summary>
    public class FutureTradesResponse
    {
        [JsonProperty("create_time")]
        public long CreateTime { get; set; }

        [JsonProperty("price")]
        public string Price { get; set; }

        [JsonProperty("size")]
        public double Size { get; set; }
    }
}
