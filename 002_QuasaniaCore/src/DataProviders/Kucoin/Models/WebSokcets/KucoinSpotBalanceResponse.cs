/*
 * Spot balance update from the private socket, with an optional link to the order or event that
 * caused it; KucoinSpotRelation is the object nested under relationContext.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    public class KucoinSpotBalanceResponse
    {
        [JsonProperty("accountId")]
        public string AccountId { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Total, Hold and the change fields stay as strings, and only Available becomes a number,
        /// so callers must parse the rest themselves.
        /// </summary>
        [JsonProperty("total")]
        public string Total { get; set; }

        /// <summary>
        /// The text is converted by the project's StringToDoubleConverter, so the nullable double
        /// that results depends on how that converter handles the incoming value.
        /// </summary>
        [JsonProperty("available")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? Available { get; set; }

        [JsonProperty("hold")]
        public string Hold { get; set; }

        [JsonProperty("availableChange",
            NullValueHandling = NullValueHandling.Ignore)]
        public string AvailableChange { get; set; }

        [JsonProperty("holdChange",
            NullValueHandling = NullValueHandling.Ignore)]
        public string HoldChange { get; set; }

        [JsonProperty("relationContext",
            NullValueHandling = NullValueHandling.Ignore)]
        public KucoinSpotRelation RelationContext { get; set; }

        [JsonProperty("relationEvent",
            NullValueHandling = NullValueHandling.Ignore)]
        public string RelationEvent { get; set; }

        [JsonProperty("relationEventId",
            NullValueHandling = NullValueHandling.Ignore)]
        public string RelationEventId { get; set; }

        /// <summary>
        /// Time is also left as a raw string and is not parsed here.
        /// </summary>
        [JsonProperty("time")]
        public string Time { get; set; }
    }

    public class KucoinSpotRelation
    {
        [JsonProperty("symbol",
            NullValueHandling = NullValueHandling.Ignore)]
        public string Symbol { set; get; }

        [JsonProperty("orderId",
            NullValueHandling = NullValueHandling.Ignore)]
        public string OrderId { set; get; }
    }
}
