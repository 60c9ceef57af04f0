using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>A spot price-triggered order of the spot.priceorders channel; numbers arrive as text.</summary>
    public class SpotPriceTriggeredOrderResponseWs
    {
        [JsonProperty("id")]
        [JsonConverter(typeof(StringToLongConverter))]
        public long Id { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("amount")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Amount { get; set; }

        [JsonProperty("price")]
        [JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? Price { get; set; }

        [JsonProperty("trigger_price")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double TriggerPrice { get; set; }

        /// <summary>When the order fired or ended.</summary>
        [JsonProperty("ftime")]
        [JsonConverter(typeof(StringToLongConverter))]
        public long FillTime { get; set; }

        /// <summary>Why the order ended ("cancelled_by_user", ...); empty while it waits.</summary>
        [JsonProperty("reason")]
        public string Reason { get; set; }
    }
}
