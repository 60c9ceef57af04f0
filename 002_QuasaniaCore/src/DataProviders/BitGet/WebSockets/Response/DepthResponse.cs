using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response
{
    /// <summary>
    /// Prices and volumes stay as strings to keep their exact decimal text.
    /// </summary>
    public class DepthResponse
    {
        // Sell list rides, [price, volume] array
        [JsonProperty("asks")]
        public string[][] Asks { get; set; }

        // Buy list rides, [price, volume] array
        [JsonProperty("bids")]
        public string[][] Bids { get; set; }

        // Data content verification .
        [JsonProperty("checksum")]
        public int Checksum { get; set; }

        /// <summary>
        /// Sequence number of this depth message.
        /// </summary>
        [JsonProperty("seq")]
        public long Sequence { get; set; }

        /// <summary>
        /// Kept as the raw string from the server, not parsed.
        /// </summary>
        [JsonProperty("ts")]
        public string TimeStamp { get; set; }
    }
}
