/*
 * Reads one order of a spot order push into typed values, turning each numeric field sent as text
 * into a long or double through the shared converters.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.GateIo.Enums;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>
    /// A spot order of the spot.orders channel, found by the client text it was placed with;
    /// numbers arrive as text.
    /// </summary>
    public class SpotOrderResponse
    {
        /// <summary>
        /// The exchange's order id arrives as text and is held as a long.
        /// </summary>
        [JsonProperty("id")]
        [JsonConverter(typeof(StringToLongConverter))]
        public long Id { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// update_time also arrives as text; it stays the raw number here, with no conversion to a
        /// date.
        /// </summary>
        [JsonProperty("update_time")]
        [JsonConverter(typeof(StringToLongConverter))]
        public long UpdateTime { get; set; }

        [JsonProperty("amount")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Amount { get; set; }

        [JsonProperty("price")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }

        [JsonProperty("avg_deal_price")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double AvgDealPrice { get; set; }

        /// <summary>
        /// StringEnumConverter matches the finish_as text against SpotOrderFinishAsStatus member
        /// names or their EnumMember values, so unmatched text makes deserialization fail.
        /// </summary>
        [JsonProperty("finish_as")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SpotOrderFinishAsStatus FinishAs { get; set; }
    }
}
