/*
 * Models one order from a BitGet cross-margin WebSocket push, together with the fee entries nested
 * inside it. While deserializing MarginCrossOrderResponseItem, Newtonsoft.Json builds one
 * FeeDetailSpotMargin for each element of the feeDetail array. Amounts go through
 * StringToDoubleConverter, and order type, side and status become BitGet enums via
 * StringEnumConverter. Unlike the futures model, cTime and uTime are kept as long values through
 * StringToLongConverter rather than as DateTime.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response
{
    // Individualni order
    public class MarginCrossOrderResponseItem
    {
        [JsonProperty("force")]
        public string Force { get; set; } = null!;

        /// <summary>
        /// orderType text with no matching BitGetOrderType member has nothing to map to, so
        /// deserialization throws.
        /// </summary>
        [JsonProperty("orderType")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BitGetOrderType OrderType { get; set; }

        [JsonProperty("price")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }

        [JsonProperty("quoteSize")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double QuoteSize { get; set; }

        [JsonProperty("side")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BitGetOrderSide Side { get; set; }

        /// <summary>
        /// If feeDetail is absent or JSON null, the list stays null despite the null! initializer.
        /// </summary>
        [JsonProperty("feeDetail")]
        public List<FeeDetailSpotMargin> FeeDetail { get; set; } = null!;

        [JsonProperty("enterPointSource")]
        public string EnterPointSource { get; set; } = null!;

        [JsonProperty("status")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BitGetOrderStatus Status { get; set; }

        [JsonProperty("baseSize")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double BaseSize { get; set; }

        /// <summary>
        /// The value is kept as the long from StringToLongConverter with no date conversion, so
        /// comparing it with the futures CreateTime needs a conversion first.
        /// </summary>
        [JsonProperty("cTime")]
        [JsonConverter(typeof(StringToLongConverter))]
        public long CreateTime { get; set; }

        [JsonProperty("uTime")]
        [JsonConverter(typeof(StringToLongConverter))]
        public long UpdateTime { get; set; }

        [JsonProperty("clientOid")]
        public string ClientOid { get; set; } = null!;

        [JsonProperty("fillPrice")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double FillPrice { get; set; }

        [JsonProperty("baseVolume")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double BaseVolume { get; set; }

        [JsonProperty("fillTotalAmount")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double FillTotalAmount { get; set; }

        [JsonProperty("loanType")]
        public string LoanType { get; set; } = null!;

        [JsonProperty("orderId")]
        public string OrderId { get; set; } = null!;

        [JsonProperty("stpMode")]
        public string StpMode { get; set; } = null!;
    }

    /// <summary>
    /// Holds one element of the feeDetail array. Deduction is left as an unparsed string.
    /// </summary>
    public class FeeDetailSpotMargin
    {
        [JsonProperty("feeCoin")]
        public string FeeCoin { get; set; } = null!;

        [JsonProperty("deduction")]
        public string Deduction { get; set; } = null!;

        /// <summary>
        /// Both fee amounts pass through StringToDoubleConverter. A missing key leaves 0, which
        /// cannot be told apart from a real zero fee.
        /// </summary>
        [JsonProperty("totalDeductionFee")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double TotalDeductionFee { get; set; }

        [JsonProperty("totalFee")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double TotalFee { get; set; }
    }
}
