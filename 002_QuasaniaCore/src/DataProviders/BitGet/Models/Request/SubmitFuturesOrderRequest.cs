using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Request
{
    /// <summary>
    /// Defaults give USDT futures in cross margin, so callers need to set product type and margin
    /// mode only to change them.
    /// </summary>
    public class SubmitFuturesOrderRequest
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
        /// Gets or sets of the margin model.
        /// </summary>
        [JsonProperty("marginMode")]
        public string MarginMode { get; set; } = BitGetFuturesMarginModule.Cross;

        /// <summary>
        /// Gets or sets the margin currency.
        /// </summary>
        [JsonProperty("marginCoin")]
        public string MarginCoin { get; set; }

        /// <summary>
        /// Gets or sets the order quantity.
        /// </summary>
        [JsonProperty("size")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Size { get; set; }

        /// <summary>
        /// Gets or sets the order price.
        /// Required if the orderType is limit price.
        /// Input takes effect when order type is limit price.
        /// </summary>
        [JsonProperty("price")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? Price { get; set; }

        /// <summary>
        /// Gets or sets the order direction.
        /// </summary>
        [JsonProperty("side")]
        [JsonConverter(typeof(StringEnumConverter))]
        public BitGetOrderSide Side { get; set; }

        /// <summary>
        /// Gets or sets the direction.
        /// </summary>
        [JsonProperty("tradeSide", NullValueHandling = NullValueHandling.Ignore)]
        public string TradeSide { get; set; }

        /// <summary>
        /// Gets or sets the order type.
        /// </summary>
        [JsonProperty("orderType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public BitGetOrderType OrderType { get; set; }

        /// <summary>
        /// Gets or sets the order force.
        /// </summary>
        [JsonProperty("force")]
        [JsonConverter(typeof(StringEnumConverter))]
        public BitGetTimeInForce Force { get; set; }

        /// <summary>
        /// Gets or sets the customized ID.
        /// </summary>
        [JsonProperty("clientOid")]
        public string ClientOid { get; set; }

        /// <summary>
        /// Gets or sets the reduce-only option.
        /// The concept of reduce-only is derived from contract reduce-only, 
        /// which occurs when you open opposing orders for the same asset and price, 
        /// but with a larger opening quantity.
        /// !!! Only valid under one-way positions.
        /// </summary>
        [JsonProperty("reduceOnly")]
        [JsonConverter(typeof(StringEnumConverter))]
        public BitGetReduceOnly ReduceOnly { get; set; }
    }
}
