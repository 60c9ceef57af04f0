/*
 * Describes one futures order update from a BitGet WebSocket stream as a Newtonsoft.Json
 * deserialization target. Numeric fields go through StringToDoubleConverter, or through
 * StringToNullableDoubleConverter for the three prices that may be absent. Timestamps go through
 * EpochTimeConverter, and order type, side, status and time in force go through
 * StringEnumConverter into BitGet enums. The remaining fields stay raw strings. The class has no
 * behaviour of its own and holds no shared state.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response;

public class FuturesOrderResponseItem
{
    [JsonProperty("accBaseVolume"), JsonConverter(typeof(StringToDoubleConverter))]
    public double AccBaseVolume { get; set; }
    
    /// <summary>
    /// Keys missing from a message leave their property at its default with no error: 0 for double
    /// fields, null for strings and the list, and DateTime.MinValue for the timestamps.
    /// </summary>
    [JsonProperty("cTime"), JsonConverter(typeof(EpochTimeConverter))]
    public DateTime CreateTime { get; set; }

    [JsonProperty("clientOId")]
    public string ClientOId { get; set; }

    /// <summary>
    /// No converter is attached, so each element is deserialized into FeeDetail with default
    /// settings; a missing key leaves the list null rather than empty.
    /// </summary>
    [JsonProperty("feeDetail")]
    public List<FeeDetail> FeeDetail { get; set; }

    [JsonProperty("fillFee"), JsonConverter(typeof(StringToDoubleConverter))]
    public double FillFee { get; set; }

    [JsonProperty("fillFeeCoin")]
    public string FillFeeCoin { get; set; }

    [JsonProperty("fillNotionalUsd"), JsonConverter(typeof(StringToDoubleConverter))]
    public double FillNotionalUsd { get; set; }

    [JsonProperty("fillPrice"), JsonConverter(typeof(StringToDoubleConverter))]
    public double FillPrice { get; set; }

    [JsonProperty("baseVolume"), JsonConverter(typeof(StringToDoubleConverter))]
    public double BaseVolume { get; set; }

    [JsonProperty("fillTime"), JsonConverter(typeof(EpochTimeConverter))]
    public DateTime FillTime { get; set; }

    /// <summary>
    /// StringEnumConverter matches the incoming text to BitGetTimeInForce member names; text that
    /// matches no member makes deserialization of the whole item throw.
    /// </summary>
    [JsonProperty("force"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetTimeInForce Force { get; set; }

    [JsonProperty("instId")]
    public string InstId { get; set; }

    [JsonProperty("leverage"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Leverage { get; set; }

    [JsonProperty("marginCoin")]
    public string MarginCoin { get; set; }

    [JsonProperty("marginMode")]
    public string MarginMode { get; set; }

    [JsonProperty("notionalUsd"), JsonConverter(typeof(StringToDoubleConverter))]
    public double NotionalUsd { get; set; }

    [JsonProperty("orderId")]
    public string OrderId { get; set; }

    [JsonProperty("orderType"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderType OrderType { get; set; }

    [JsonProperty("pnl"), JsonConverter(typeof(StringToDoubleConverter))]
    public double PnL { get; set; }

    [JsonProperty("posMode")]
    public string PosMode { get; set; }

    [JsonProperty("posSide")]
    public string PosSide { get; set; }

    [JsonProperty("price"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Price { get; set; }

    /// <summary>
    /// Unlike Price, this is double?, so an absent key yields null instead of 0, letting consumers
    /// tell a missing average from a real one; check HasValue before reading.
    /// </summary>
    [JsonProperty("priceAvg"), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PriceAvg { get; set; }

    /// <summary>
    /// Kept as raw text rather than bool, so whatever string the message sends arrives unchanged
    /// and must be compared as a string.
    /// </summary>
    [JsonProperty("reduceOnly")]
    public string ReduceOnly { get; set; }

    [JsonProperty("stpMode")]
    public string StpMode { get; set; }

    [JsonProperty("side"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderSide Side { get; set; }

    [JsonProperty("size"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    [JsonProperty("enterPointSource")]
    public string EnterPointSource { get; set; }

    [JsonProperty("status"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderStatus Status { get; set; }

    [JsonProperty("tradeScope")]
    public string TradeScope { get; set; }

    [JsonProperty("tradeId")]
    public string TradeId { get; set; }

    [JsonProperty("tradeSide")]
    public string TradeSide { get; set; }

    [JsonProperty("presetStopSurplusPrice"), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PresetStopSurplusPrice { get; set; }

    [JsonProperty("totalProfits"), JsonConverter(typeof(StringToDoubleConverter))]
    public double TotalProfits { get; set; }

    [JsonProperty("presetStopLossPrice"), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PresetStopLossPrice { get; set; }

    [JsonProperty("cancelReason")]
    public string CancelReason { get; set; }

    [JsonProperty("uTime"), JsonConverter(typeof(EpochTimeConverter))]
    public DateTime UpdateTime { get; set; }
}
