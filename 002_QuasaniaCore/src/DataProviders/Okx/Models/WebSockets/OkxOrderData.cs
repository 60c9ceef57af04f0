using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

/// <summary>
/// Typed view of one order update pushed over the exchange's websocket. Numeric fields arrive as
/// JSON strings, so only properties carrying StringToDoubleConverter become numbers; the rest stay
/// as the raw text and must be parsed by callers. Reference-typed properties initialised with
/// default! are still null when the JSON omits the field, since that only silences nullable
/// warnings.
/// </summary>
public class OkxOrderData
{
    /// <summary>
    /// Accumlated fill quantity.
    /// </summary>
    [JsonProperty("accFillSz")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double AccumulatedFillSize { get; set; }

    /// <summary>
    /// Client-supplied Algo ID when plcaing order attaching TP/SL.
    /// </summary>
    [JsonProperty("algoClOrdId")]
    public string AlgoClientOrderId { get; set; } = default!;

    /// <summary>
    /// Algo ID when placing order attaching TP/SL.
    /// </summary>
    [JsonProperty("algoId")]
    public string AlgoId { get; set; } = default!;

    /// <summary>
    /// Client Order ID as assigned by the client.
    /// </summary>
    [JsonProperty("clOrdId")]
    public string ClientOrderId { get; set; } = default!;

    /// <summary>
    /// Position side as sent by the exchange, kept as text with no validation, so callers compare
    /// it against the exchange's literal values.
    /// </summary>
    [JsonProperty("posSide")]
    public string PositionSide { get; set; } = default!;

    /// <summary>
    /// Average filled price. If none is filled, it will return 0.
    /// </summary>
    [JsonProperty("avgPx")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double AveragePrice { get; set; }


    /// <summary>
    /// Creation time Unix timestamp    Applicable to all
    /// in the format "yyyy-MM-ddTHH:mm:ss.fffffZ"
    /// e.g. "2020-12-08T09:08:57.715Z"
    /// </summary>
    [JsonProperty("cTime")]
    public string CreateTime { get; set; } = default!;

    /// <summary>
    /// Liquidity taker or marker1
    /// </summary>
    [JsonProperty("execType")]
    public string ExecutionType { get; set; } = default!;

    /// <summary>
    /// Fee. Negative for fee, positive for rebate.
    /// </summary>
    [JsonProperty("fee")]
    public string? Fee { get; set; }

    /// <summary>
    /// Fee currency. Application to all instType.
    /// </summary>
    [JsonProperty("feeCcy")]
    public string FeeCurrency { get; set; } = default!;

    /// <summary>
    /// Last filled fee amount or rebate amount:
    /// Negative number represents expense.
    /// Positive number represents rebate. Applicable to spot,
    /// Margin and Expiry Futures / Swap filled orders.
    /// </summary>
    [JsonProperty("fillFee")]
    public string FillFee { get; set; } = default!;

    /// <summary>
    /// Last filled fee currency or rebate currency.
    /// It is what you actually earned.
    /// Applicable to spot, margin and options trading.
    /// </summary>
    [JsonProperty("fillFeeCcy")]
    public string FillFeeCurrency { get; set; } = default!;

    /// <summary>
    /// Filled notional value in USD of Order.
    /// </summary>
    [JsonProperty("fillNotionalUsd")]
    public string FillNotionalUsd { get; set; } = default!;

    /// <summary>
    /// Last filled price.
    /// If none is filled, it will return 0.
    /// </summary>
    [JsonProperty("fillPx")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? FillPrice { get; set; }

    /// <summary>
    /// Last filled quantity.
    /// </summary>
    [JsonProperty("fillSz")]
    public string FillSize { get; set; } = default!;

    /// <summary>
    /// Last filled profit and loss (applicable to orders which have a trade and aim to close position).
    /// It always is
    /// 0 in non-marginal transactions.
    /// </summary>
    [JsonProperty("fillPnl")]
    public string FillPnl { get; set; } = default!;

    /// <summary>
    /// Last filled time
    /// </summary>
    [JsonProperty("fillTime")]
    public string FillTime { get; set; } = default!;

    /// <summary>
    /// Instrument ID
    /// </summary>
    [JsonProperty("instId")]
    public string InstrumentId { get; set; } = default!;

    /// <summary>
    /// Instrument type.
    /// The return value is the same as the
    /// instrument type when passing in a filter parameter for instType.
    /// </summary>
    [JsonProperty("instType")]
    public string InstrumentType { get; set; } = default!;

    /// <summary>
    /// Leverage, from 0.01 to 125. Applicable to MARGIN/FUTURES/SWAP
    /// </summary>
    [JsonProperty("lever")]
    public string Leverage { get; set; } = default!;

    /// <summary>
    /// Estimated national value in USD of order
    /// </summary>
    [JsonProperty("notionalUsd")]
    public string NotionalUsd { get; set; } = default!;

    /// <summary>
    /// Order ID. Order ID is the unique identifier of the order,
    /// which is generated by the system when orders is placed.
    /// This id will be used to operate the order later.
    /// </summary>
    [JsonProperty("ordId")]
    public string OrderId { get; set; } = default!;

    /// <summary>
    /// Order type
    /// </summary>
    [JsonProperty("ordType")]
    public string OrderType { get; set; } = default!;

    /// <summary>
    /// Accumulated pnl of order execution (applicable to orders which have a trade and aim to close position).
    /// It always is
    /// 0 in non-marginal transactions.
    /// </summary>
    [JsonProperty("pnl")]
    public string Pnl { get; set; } = default!;

    /// <summary>
    /// Order price
    /// </summary>
    [JsonProperty("px")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? Price { get; set; } = default!;

    /// <summary>
    /// Applicable to Tax zone users trading spot and margin.
    /// It is rebate amount
    /// only when you have traded. It is the amount of
    /// rebate you will receive after placing the order.
    /// This field will be deprecated soon, please don't use this field any more.
    /// </summary>
    [JsonProperty("rebate")]
    public string Rebate { get; set; } = default!;

    /// <summary>
    /// Applicable to Tax zone users trading spot and margin.
    /// It is rebate currency only when you have traded.
    /// It is rebate currency. It returns "" if there is no rebate.
    /// This field will be deprecated soon, please don't use this field any more.
    /// </summary>
    [JsonProperty("rebateCcy")]
    public string RebateCurrency { get; set; } = default!;

    /// <summary>
    /// Whether the order can only reduce the position size.
    /// Valid options: true or false.
    /// </summary>
    [JsonProperty("reduceOnly")]
    public string ReduceOnly { get; set; }

    /// <summary>
    /// Order side, buy sell
    /// </summary>
    [JsonProperty("side")]
    public string Side { get; set; } = default!;

    /// <summary>
    /// Order state.
    /// </summary>
    [JsonProperty("state")]
    public string State { get; set; } = default!;

    /// <summary>
    /// Original order quantity
    /// </summary>
    [JsonProperty("sz")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? Size { get; set; } = default!;

    /// <summary>
    /// Trading mode
    /// </summary>
    [JsonProperty("tdMode")]
    public string TradingMode { get; set; } = default!;

    /// <summary>
    /// Last trade ID.
    /// </summary>
    [JsonProperty("tradeId")]
    public string TradeId { get; set; } = default!;

    /// <summary>
    /// Unit of quote currency as counter; e.g. BTC-USDT-SWAP the quote currency is
    /// USDT.
    /// </summary>
    [JsonProperty("tradeQuoteCcy")]
    public string TradeQuoteCurrency { get; set; }

    /// <summary>
    /// Last price.
    /// </summary>
    [JsonProperty("lastPx")]
    public string LastPrice { get; set; }

    /// <summary>
    /// Update time Unix timestamp
    /// </summary>
    [JsonProperty("uTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime? UpdateTime { get; set; }

    /// <summary>
    /// Indicates whether the price is the limit price 0: false 1:true
    /// </summary>
    [JsonProperty("isTpLimit")]
    public string IsTakeProfitLimit { get; set; }

    /// <summary>
    /// Details of linked SL/TP order.
    /// Applicable to
    /// placing conditional order.
    /// </summary>
    [JsonProperty("linkedAlgoOrd")]
    public LinkedAlgoOrder LinkedAlgoOrder { get; set; }

    /// <summary>
    /// Take-profit trigger price.
    /// 
    ///  If you fill in this parameter, you should fill in the take-profit order price as well.
    /// </summary>
    [JsonProperty("tpTriggerPx")]
    public string TakeProfitTriggerPrice { get; set; }

    /// <summary>
    /// Take-profit trigger price type.
    /// 
    /// last: last price
    /// 
    /// index: index price
    /// 
    /// mark: mark price
    /// </summary>
    [JsonProperty("tpTriggerPxType")]
    public string TakeProfitTriggerPxType { get; set; } = default!;

    /// <summary>
    /// Take-profit order price.
    /// 
    ///  If you fill in this parameter, you should fill in the take-profit trigger price as well.
    /// 
    ///  If the price is -1, take-profit will be executed at the market price.
    /// </summary>
    [JsonProperty("tpOrdPx")]
    public string TakeProfitPrice { get; set; }

    /// <summary>
    /// Stop-loss trigger price. If you fill in this parameter, you should fill in the stop-loss order price.
    /// </summary>
    [JsonProperty("slTriggerPx")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? StopLossTriggerPrice { get; set; }

    /// <summary>
    /// Stop-loss trigger price type.
    /// 
    /// last: last price
    /// 
    /// index: index price
    /// 
    /// mark: mark price
    /// </summary>
    [JsonProperty("slTriggerPxType")]
    public string StopLossTriggerPxType { get; set; }

    /// <summary>
    /// Stop-loss order price. If you fill in this parameter, you should fill in the stop-loss trigger price.
    /// 
    ///If the price is -1, stop-loss will be
    ///executed at the market price.
    /// </summary>
    [JsonProperty("slOrdPx")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? StopLossPrice { get; set; }

    /// <summary>
    /// Trigger price.
    /// </summary>
    [JsonProperty("triggerPx")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? TriggerPrice { get; set; }

    /// <summary>
    /// Trigger price type.
    /// </summary>
    [JsonProperty("triggerPxType")]
    public string TriggerPriceType { get; set; } = default!;
}
