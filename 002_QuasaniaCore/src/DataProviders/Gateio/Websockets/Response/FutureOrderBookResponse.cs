/*
 * Deserialisation target for a futures order book message, mapping single-letter JSON keys to
 * named properties.
 */
using System;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    public class FutureOrderBookResponse
    {
        [JsonProperty("t")]
        public long TimestampMs { get; set; }

        /// <summary>
        /// Nullable, so a message without this key leaves null rather than false.
        /// </summary>
        [JsonProperty("full")]
        public bool? IsFull { get; set; }

        [JsonProperty("s")]
        public string StreamName { get; set; }

        [JsonProperty("U")]
        public long StartingOrderBookUpdateId { get; set; }

        [JsonProperty("u")]
        public long EndingOrderBookUpdateId { get; set; }

        /// <summary>
        /// Starts as an empty array, so a message that omits the key leaves Bids, and likewise
        /// Asks, empty rather than null.
        /// </summary>
        [JsonProperty("b")]
        public string[][] Bids { get; set; } = Array.Empty<string[]>();

        [JsonProperty("a")]
        public string[][] Asks { get; set; } = Array.Empty<string[]>();
    }
}
