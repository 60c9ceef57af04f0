using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>A spot trade of the spot.trades channel; price and amount arrive as text.</summary>
    public class SpotTradesResponse
    {
        [JsonProperty("create_time")]
        public long CreateTime { get; set; }

        [JsonProperty("price")]
        public string Price { get; set; }

        [JsonProperty("amount")]
        public string Amount { get; set; }
    }
}
