using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>
    /// A change of a spot book (spot.order_book_update): the first and last change ids it covers
    /// and the changed levels, [price, amount] as text, amount 0 for a removed level.
    /// </summary>
    public class SpotOrderBookUpdateResponse
    {
        [JsonProperty("s")]
        public string Symbol { get; set; }

        [JsonProperty("U")]
        public long FirstUpdateOrderBookId { get; set; }

        [JsonProperty("u")]
        public long LastUpdateOrderBookId { get; set; }

        [JsonProperty("a")]
        public List<List<string>> Asks { get; set; } = new List<List<string>>();

        [JsonProperty("b")]
        public List<List<string>> Bids { get; set; } = new List<List<string>>();
    }
}
