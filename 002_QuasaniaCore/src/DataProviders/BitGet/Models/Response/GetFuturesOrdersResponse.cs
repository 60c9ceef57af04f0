using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;

/// <summary>
/// One order from the futures order list. Symbol, the IDs and the mode strings are non-nullable in
/// signature only. Nothing here checks them, so a missing key leaves them null. Fee, PriceAvg and
/// the preset stop prices use the nullable converter, so null means the exchange gave no value, for
/// example an order with no fill yet or no stop set. Price, Size and the volumes become plain
/// doubles. Status and Side go through StringEnumConverter, so a status text with no matching
/// BitGetOrderStatus member makes deserialization throw rather than store a default. CreateTime is
/// turned into a DateTime by EpochTimeConverter, while UpdateTime stays a raw string. Code
/// comparing the two must parse UpdateTime first.
/// </summary>
public class GetFuturesOrdersResponseItem
{
    /// <summary>
    /// Trading pair.
    /// </summary>
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    /// <summary>
    /// Order quantity.
    /// </summary>
    [JsonProperty("size")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    /// <summary>
    /// Order ID.
    /// </summary>
    [JsonProperty("orderId")]
    public string OrderId { get; set; }

    /// <summary>
    /// Customized order ID.
    /// </summary>
    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }

    /// <summary>
    /// Trading volume, measured in base currency; for example, for BTCUSDT, the unit is BTC, for SBTCUSDT, the unit is SBTC.
    /// </summary>
    [JsonProperty("baseVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double BaseVolume { get; set; }

    /// <summary>
    /// Transaction fee.
    /// </summary>
    [JsonProperty("fee")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? Fee { get; set; }

    /// <summary>
    /// Order price.
    /// </summary>
    [JsonProperty("price")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Price { get; set; }

    /// <summary>
    /// Average price.
    /// </summary>
    [JsonProperty("priceAvg")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PriceAvg { get; set; }

    /// <summary>
    /// Order status.
    /// </summary>
    [JsonProperty("status")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderStatus Status { get; set; }

    /// <summary>
    /// Order direction.
    /// </summary>
    [JsonProperty("side")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderSide Side { get; set; }

    /// <summary>
    /// Order time in force.
    /// </summary>
    [JsonProperty("force")]
    public string Force { get; set; }

    /// <summary>
    /// Total order profit.
    /// </summary>
    [JsonProperty("totalProfits")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double TotalProfits { get; set; }

    /// <summary>
    /// Position direction.
    /// </summary>
    [JsonProperty("posSide")]
    public string PosSide { get; set; }

    /// <summary>
    /// Margin coin.
    /// </summary>
    [JsonProperty("marginCoin")]
    public string MarginCoin { get; set; }

    /// <summary>
    /// Trading volume, measured in quoting currency; for example, for BTCUSDT, the unit is USDT.
    /// </summary>
    [JsonProperty("quoteVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double QuoteVolume { get; set; }

    /// <summary>
    /// Leverage rate.
    /// </summary>
    [JsonProperty("leverage")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Leverage { get; set; }

    /// <summary>
    /// Margin mode: isolated/crossed.
    /// </summary>
    [JsonProperty("marginMode")]
    public string MarginMode { get; set; }

    /// <summary>
    /// Order source.
    /// </summary>
    [JsonProperty("enterPointSource")]
    public string EnterPointSource { get; set; }

    /// <summary>
    /// Open/close the side.
    /// </summary>
    [JsonProperty("tradeSide")]
    public string TradeSide { get; set; }

    /// <summary>
    /// Position mode: one_way_mode/hedge_mode.
    /// </summary>
    [JsonProperty("posMode")]
    public string PosMode { get; set; }

    /// <summary>
    /// Order type: limit/market.
    /// </summary>
    [JsonProperty("orderType")]
    public string OrderType { get; set; }

    /// <summary>
    /// Order source: market/symbol-strategy/copy_trade/normal.
    /// </summary>
    [JsonProperty("orderSource")]
    public string OrderSource { get; set; }

    /// <summary>
    /// Creation time; the millisecond timestamp.
    /// </summary>
    [JsonProperty("cTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime CreateTime { get; set; }

    /// <summary>
    /// Update time; the millisecond timestamp.
    /// </summary>
    [JsonProperty("uTime")]
    public string UpdateTime { get; set; }

    /// <summary>
    /// Profit-taking trigger price.
    /// </summary>
    [JsonProperty("presetStopSurplusPrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PresetStopSurplusPrice { get; set; }

    /// <summary>
    /// Profit-taking trigger type (fill-price/mark-price).
    /// </summary>
    [JsonProperty("presetStopSurplusType")]
    public string PresetStopSurplusType { get; set; }

    /// <summary>
    /// Profit-taking order price.
    /// </summary>
    [JsonProperty("presetStopSurplusExecutePrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PresetStopSurplusExecutePrice { get; set; }

    /// <summary>
    /// Stop-loss trigger price.
    /// </summary>
    [JsonProperty("presetStopLossPrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PresetStopLossPrice { get; set; }

    /// <summary>
    /// Stop-loss trigger type (fill_price/mark_price).
    /// </summary>
    [JsonProperty("presetStopLossType")]
    public string PresetStopLossType { get; set; }

    /// <summary>
    /// Stop-loss order price.
    /// </summary>
    [JsonProperty("presetStopLossExecutePrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PresetStopLossExecutePrice { get; set; }
}


/// <summary>
/// Page envelope for the order list. T is the item type, normally GetFuturesOrdersResponseItem. The
/// class constraint only rules out value types.
/// </summary>
public class GetFuturesOrdersResponseWrapper<T> where T : class
{
    /// <summary>
    /// Null when the key is absent, so callers should treat null and an empty list alike.
    /// </summary>
    [JsonProperty("entrustedList")]
    public List<T> EntrustedList { get; set; }

    /// <summary>
    /// Cursor taken from the page just read. Callers pass it back to ask for the next page; when it
    /// is null or the list is empty, there is nothing more to fetch.
    /// </summary>
    [JsonProperty("endId")]
    public string EndId { get; set; }
}
