using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>The book of a method-style depth message; levels are [price, amount] as text.</summary>
    public class LegacySpotOrderBookSnapshot
    {
        [JsonProperty("asks")]
        public List<List<string>> Asks { get; set; } = new List<List<string>>();

        [JsonProperty("bids")]
        public List<List<string>> Bids { get; set; } = new List<List<string>>();
    }
}
