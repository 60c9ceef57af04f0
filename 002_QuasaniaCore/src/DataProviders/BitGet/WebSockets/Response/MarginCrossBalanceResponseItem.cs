/*
 * Cross-margin balance entry for one coin, delivered to MarginCrossBalanceMessageHandler in the
 * Data list of BitGetResponse. The converters on each numeric property read uTime into a long and
 * the amount fields into doubles, while id and coin stay strings.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response
{
    /// <summary>
    /// To rename a JSON key, change its JsonProperty name; the converter attribute has to stay on
    /// each numeric field.
    /// </summary>
    public class MarginCrossBalanceResponseItem
    {
        // Platform time
        [JsonProperty("uTime"), JsonConverter(typeof(StringToLongConverter))]
        public long UpdateTime { get; set; }

        // ID
        [JsonProperty("id")]
        public string Id { get; set; }

        // Coin name
        [JsonProperty("coin")]
        public string Coin { get; set; }

        // Quantity available to transfer or withdraw
        [JsonProperty("available"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Available { get; set; }

        // Quantity borrowed
        [JsonProperty("borrow"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Borrow { get; set; }

        // Quantity frozen
        [JsonProperty("frozen"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Frozen { get; set; }

        // Interest
        [JsonProperty("interest"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Interest { get; set; }

        // Discount allocation
        [JsonProperty("coupon"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Coupon { get; set; }
    }
}
