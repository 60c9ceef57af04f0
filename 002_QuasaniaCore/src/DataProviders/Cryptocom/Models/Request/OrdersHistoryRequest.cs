/*
 * Filters for order history, all optional strings; null fields drop out, so a fresh instance
 * serializes as {}.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    public class OrdersHistoryRequest
    {
        [JsonProperty(PropertyName = "instrument_name", NullValueHandling = NullValueHandling.Ignore)]
        public string InstrumentName { get; set; }

        /// <summary>
        /// The times and the limit are strings, so the caller formats them before assignment; no
        /// conversion happens here.
        /// </summary>
        [JsonProperty(PropertyName = "start_time", NullValueHandling = NullValueHandling.Ignore)]
        public string StartTime { get; set; }

        [JsonProperty(PropertyName = "end_time", NullValueHandling = NullValueHandling.Ignore)]
        public string EndTime { get; set; }

        [JsonProperty(PropertyName = "limit", NullValueHandling = NullValueHandling.Ignore)]
        public string Limit { get; set; }
    }
}
