/*
 * Maps an order book snapshot from JSON, with the short keys renamed by JsonProperty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    public class CryptocomBookSnapshotResponse
    {
        /// <summary>
        /// Each level stays a list of strings exactly as received, so callers must parse any
        /// numbers themselves.
        /// </summary>
        [JsonProperty("asks")]
        public List<List<string>> Asks { get; set; }

        [JsonProperty("bids")]
        public List<List<string>> Bids { get; set; }

        [JsonProperty("t")]
        public long Timestamp { get; set; }

        [JsonProperty("tt")]
        public long BookUpdateTimestamp { get; set; }

        [JsonProperty("u")]
        public long UpdateSequence { get; set; }



    }

}
