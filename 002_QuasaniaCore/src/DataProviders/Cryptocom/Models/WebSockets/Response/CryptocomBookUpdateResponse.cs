/*
 * Maps an incremental order book update: the changed levels sit in a nested item, next to
 * timestamps and the current and previous sequence values.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    public class CryptocomBookUpdateResponse
    {
        [JsonProperty("update")]
        public CryptocomBookUpdateItem Update { get; set; }

        [JsonProperty("t")]
        public long Timestamp { get; set; }

        [JsonProperty("tt")]
        public long BookUpdateTimestamp { get; set; }

        [JsonProperty("u")]
        public long UpdateSequence { get; set; }

        [JsonProperty("pu")]
        public long PreviousUpdateSequence { get; set; }
    }

    public class CryptocomBookUpdateItem
    {
        /// <summary>
        /// With NullValueHandling.Ignore a JSON null leaves the list unassigned, so a side without
        /// levels stays null and must be checked before use.
        /// </summary>
        [JsonProperty("asks", NullValueHandling = NullValueHandling.Ignore)]
        public List<List<string>> Asks { get; set; }

        [JsonProperty("bids", NullValueHandling = NullValueHandling.Ignore)]
        public List<List<string>> Bids { get; set; }
    }
}
