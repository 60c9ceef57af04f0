/*
 * Maps an order book snapshot reply: a code string plus a data object holding a long sequence and
 * the ask and bid lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    public class KucoinOrderBookSnapshot
    {
        [JsonProperty("sequence")]
        public long Sequence { get; set; }

        [JsonProperty("asks")]
        public List<KucoinBookOrderInfo> Asks { get; set; }

        [JsonProperty("bids")]
        public List<KucoinBookOrderInfo> Bids { get; set; }
    }
    public class KucoinOrderBookSnapshotResponse
    {
        
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// This is marked nullable, so check Data before use, because a missing data key leaves it
        /// null.
        /// </summary>
        [JsonProperty("data")]
        public KucoinOrderBookSnapshot? Data { get; set; }
    }
}
