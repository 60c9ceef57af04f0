using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitStamp.Models.Response
{
    /// <summary>
    /// An order book from the order_book endpoint or one diff_order_book message: each level is
    /// [price, amount] as strings.
    /// </summary>
    public class BitStampDepthResponse
    {
        [JsonProperty("bids")]
        public List<string[]> Bids { get; set; } = new List<string[]>();

        [JsonProperty("asks")]
        public List<string[]> Asks { get; set; } = new List<string[]>();
    }
}
