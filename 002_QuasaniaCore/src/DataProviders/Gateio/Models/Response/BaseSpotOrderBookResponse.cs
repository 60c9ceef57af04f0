using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Models.Response
{
    /// <summary>
    /// A spot order book snapshot asked with its id: each level is [price, amount] as text.
    /// </summary>
    public class BaseSpotOrderBookResponse
    {
        /// <summary>The id of the book's last change; updates up to it are contained.</summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("asks")]
        public List<List<string>> Asks { get; set; } = new List<List<string>>();

        [JsonProperty("bids")]
        public List<List<string>> Bids { get; set; } = new List<List<string>>();
    }
}
