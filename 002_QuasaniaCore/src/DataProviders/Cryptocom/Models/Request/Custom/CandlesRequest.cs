using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request.Custom
{
    /// <summary>
    /// Query of the candle request: symbol, timeframe and count are sent; the time range and the
    /// retriever name stay with the client.
    /// </summary>
    public class CandlesRequest : IRequest
    {
        [JsonProperty("instrument_name")]
        public string Symbol { get; set; }

        [JsonProperty("timeframe")]
        public string Interval { get; set; }

        [JsonProperty("count")]
        public int? Limit { get; set; }

        [JsonIgnore]
        public TimeRangeDataRequest TimeSpan { get; set; }

        [JsonIgnore]
        public string TimeHistoryRetriever { get; set; }
    }
}
