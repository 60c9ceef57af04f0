using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;

/// <summary>
/// Response model for BitGet API endpoint /api/v2/mix/order/orders-plan-pending
/// Retrieves a list of untriggered plan orders
/// Rate Limit: 10 req/sec/UID
/// </summary>
/// <remarks>
/// Request format: api/v2/mix/order/orders-plan-pending
/// Parameters:
///   productType (String, Required): USDT-FUTURES, COIN-FUTURES, USDC-FUTURES
///   symbol (String, Optional): Trading pair instrument
///   marginCoin (String, Optional): Margin coin
///   planType (String, Optional): Plan order type
///   startTime (String, Optional): Start time (Unix milliseconds)
///   endTime (String, Optional): End time (Unix milliseconds)
///   idLessThan (String, Optional): Pagination ID
///   lastEndId (String, Optional): Pagination on ID
///   isPlan (String, Optional): Plan order indicator
///   stop (String, Optional): Stop order indicator
///   limit (String, Optional): Number per page (max 100, default 20)
///
/// Network Response Sample - Extended Orders:
/// {
///     "code": "00000",
///     "msg": "success",
///     "requestTime": 1695792849878,
///     "data": {
///         "entrustedList": [
///             {
///                 "planType": "profit_loss",
///                 "symbol": "BTCUSDT",
///                 "size": "0.010",
///                 "orderId": "1057544625777770500",
///                 "clientOid": "1057544625777770496",
///                 "price": "-1.00",
///                 "executePrice": "29612.5",
///                 "callbackRatio": null,
///                 "triggerPrice": "29826.5",
///                 "triggerType": "mark_price",
///                 "planStatus": "live",
///                 "side": "sell",
///                 "posSide": "short",
///                 "marginCoin": "USDT",
///                 "marginMode": "isolated",
///                 "enterPointSource": "API",
///                 "tradeSide": "burst_close_short",
///                 "posMode": "hedge_mode",
///                 "orderType": "market",
///                 "orderSource": "move_stop_surplus",
///                 "cTime": "1695189765585",
///                 "uTime": "1695189765585",
///                 "stopSurplusExecutePrice": "30049.5",
///                 "stopSurplusTriggerPrice": "30033.5",
///                 "stopSurplusTriggerType": "mark_price",
///                 "stopLossExecutePrice": "29849.5",
///                 "stopLossTriggerPrice": "29867.5",
///                 "stopLossTriggerType": "mark_price"
///             }
///         ],
///         "endId": "1057544625777770496"
///     }
/// }
/// </remarks>
public class GetFuturesPriceTriggeredOrdersResponseItem
{
    /// <summary>
    /// Plan order type
    /// </summary>
    [JsonProperty("planType")]
    public string PlanType { get; set; }

    /// <summary>
    /// Trading pair
    /// </summary>
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    /// <summary>
    /// Quantity
    /// </summary>
    [JsonProperty("size")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    /// <summary>
    /// BitGet order ID
    /// </summary>
    [JsonProperty("orderId")]
    public string OrderId { get; set; }

    /// <summary>
    /// Client customized ID
    /// </summary>
    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }

    /// <summary>
    /// Order placement price (-1.00 for market orders, may be null)
    /// </summary>
    [JsonProperty("price")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? Price { get; set; }

    /// <summary>
    /// Actual execute price of trigger order (may be null)
    /// </summary>
    [JsonProperty("executePrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? ExecutePrice { get; set; }

    /// <summary>
    /// Callback ratio (for track orders, may be null)
    /// </summary>
    [JsonProperty("callbackRatio")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? CallbackRatio { get; set; }

    /// <summary>
    /// Trigger price
    /// </summary>
    [JsonProperty("triggerPrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double TriggerPrice { get; set; }

    /// <summary>
    /// Trigger price type (mark_price, fill_price)
    /// </summary>
    [JsonProperty("triggerType")]
    public string TriggerType { get; set; }

    /// <summary>
    /// Trigger order status (live, err)
    /// </summary>
    [JsonProperty("planStatus")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderStatus PlanStatus { get; set; }

    /// <summary>
    /// Order side (sell, buy / short, long)
    /// </summary>
    [JsonProperty("side")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderSide Side { get; set; }

    /// <summary>
    /// Position direction (short, long; empty in unilateral position mode)
    /// </summary>
    [JsonProperty("posSide")]
    public string PosSide { get; set; }

    /// <summary>
    /// Margin asset
    /// </summary>
    [JsonProperty("marginCoin")]
    public string MarginCoin { get; set; }

    /// <summary>
    /// Margin type (isolated, crossed)
    /// </summary>
    [JsonProperty("marginMode")]
    public string MarginMode { get; set; }

    /// <summary>
    /// Order source (API, WEB, AUTO_DELEVERY, GRID, SPELL, APP, SYS, ASSIST_COIN_SWAP, BLOCK_TRADE, COPY_TRADING, FORCE_CLOSE)
    /// </summary>
    [JsonProperty("enterPointSource")]
    public string EnterPointSource { get; set; }

    /// <summary>
    /// Position side (open_long, open_short, close_long, close_short)
    /// </summary>
    [JsonProperty("tradeSide")]
    public string TradeSide { get; set; }

    /// <summary>
    /// Position mode (hedge_mode when tradeSide is empty, one_way_mode when posSide is net)
    /// </summary>
    [JsonProperty("posMode")]
    public string PosMode { get; set; }

    /// <summary>
    /// Order type (limit, market)
    /// </summary>
    [JsonProperty("orderType")]
    public string OrderType { get; set; }

    /// <summary>
    /// Order source (types: normal plan orders, profit/loss orders, position take-profit/stop orders; move: order notified/moved; pos: position; with _presettask: preset take-profit/stop orders; refer to enumeration description below)
    /// </summary>
    [JsonProperty("orderSource")]
    public string OrderSource { get; set; }

    /// <summary>
    /// Creation time (Unix millisecond timestamp, e.g., 1626425461000)
    /// </summary>
    [JsonProperty("cTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime CreateTime { get; set; }

    /// <summary>
    /// Update time (Unix millisecond timestamp, e.g., 1626425491000)
    /// </summary>
    [JsonProperty("uTime")]
    public string UpdateTime { get; set; }

    /// <summary>
    /// Execute call price for preset profit order (isEnable: NO, no return)
    /// </summary>
    [JsonProperty("stopSurplusExecutePrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? StopSurplusExecutePrice { get; set; }

    /// <summary>
    /// Preset profit plan trigger price (isEnable: NO, no return)
    /// </summary>
    [JsonProperty("stopSurplusTriggerPrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? StopSurplusTriggerPrice { get; set; }

    /// <summary>
    /// Preset profit trigger type (isEnable: NO, no return)
    /// </summary>
    [JsonProperty("stopSurplusTriggerType")]
    public string StopSurplusTriggerType { get; set; }

    /// <summary>
    /// Preset executed trigger price for stop orders (isEnable: NO, no return)
    /// </summary>
    [JsonProperty("stopLossExecutePrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? StopLossExecutePrice { get; set; }

    /// <summary>
    /// Preset stop trigger price (isEnable: NO, no return)
    /// </summary>
    [JsonProperty("stopLossTriggerPrice")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? StopLossTriggerPrice { get; set; }

    /// <summary>
    /// Preset stop trigger type (isEnable: NO, no return)
    /// </summary>
    [JsonProperty("stopLossTriggerType")]
    public string StopLossTriggerType { get; set; }
}
