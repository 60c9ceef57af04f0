using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>A full spot book of the spot.order_book channel; levels are [price, amount] as text.</summary>
    public class SpotOrderBookSnapshotResponse
    {
        [JsonProperty("s")]
        public string Symbol { get; set; }

        [JsonProperty("asks")]
        public List<List<string>> Asks { get; set; } = new List<List<string>>();

        [JsonProperty("bids")]
        public List<List<string>> Bids { get; set; } = new List<List<string>>();
    }
}
