using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.Models.Response
{
    /// <summary>
    /// Order book snapshot for one symbol. Each level is a pair of strings in price-then-amount
    /// order, and the caller must parse both parts. The timestamp is left as unparsed millisecond
    /// text.
    /// </summary>
    public class SpotDepthResponse
    {
        /// <summary>
        /// [["price1", "amount1"], ["price2", "amount2"]]
        /// </summary>
        [JsonProperty("asks")]
        public string[][] Asks { get; set; }

        /// <summary>
        /// [["price1", "amount1"], ["price2", "amount2"]]
        /// </summary>
        [JsonProperty("bids")]
        public string[][] Bids { get; set; }

        /// <summary>
        /// Last time the orderbook was updated (unixmillisecond timestamp: 1627565431243)
        /// </summary>
        [JsonProperty("ts")]
        public string TimeStamp { get; set; }
    }
}
