using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Request
{
    /// <summary>
    /// Leverage goes through StringToDoubleConverter, while the long and short leverages are only
    /// sent when set.
    /// </summary>
    public class ChangeLeverageRequest
    {
        /// <summary>
        /// Gets or sets the trading pair name.
        /// </summary>
        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        /// <summary>
        /// Gets or sets the product type.
        /// </summary>
        [JsonProperty("productType")]
        public string ProductType { get; set; } = BitGetFuturesProductType.UsdtFutures;

        /// <summary>
        /// Gets or sets the margin currency.
        /// </summary>
        [JsonProperty("marginCoin")]
        public string MarginCoin { get; set; }

        /// <summary>
        /// Gets or sets the leverage.
        /// </summary>
        [JsonProperty("leverage")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Leverage { get; set; }

        /// <summary>
        /// Gets or sets the long leverage.
        /// </summary>
        [JsonProperty("longLeverage", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? LongLeverage { get; set; }

        /// <summary>
        /// Gets or sets the short leverage.
        /// </summary>
        [JsonProperty("shortLeverage", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? ShortLeverage { get; set; }

        /// <summary>
        /// Gets or sets the hold side (Required in isolated mode).
        /// </summary>
        [JsonProperty("holdSide")]
        public string HoldSide { get; set; }
    }
}
