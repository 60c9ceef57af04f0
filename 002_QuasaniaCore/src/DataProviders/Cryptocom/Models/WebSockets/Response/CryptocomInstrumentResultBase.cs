/*
 * Generic envelope for channel results: it names the instrument, subscription, channel and depth,
 * and wraps the payload items as a list of T.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    public class CryptocomInstrumentResultBase<T>
        where T : class
    {
        [JsonProperty(PropertyName = "instrument_name")]
        public string? InstrumentName { get; set; }
        [JsonProperty(PropertyName = "subscription")]
        public string? Subscription { get; set; }
        [JsonProperty(PropertyName = "channel")]
        public string? Channel { get; set; }
        [JsonProperty(PropertyName = "depth")]
        public int Depth { get; set; }
        /// <summary>
        /// Null when the JSON omits data, so check for null before iterating.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public List<T>? Data { get; set; }
    }
}
