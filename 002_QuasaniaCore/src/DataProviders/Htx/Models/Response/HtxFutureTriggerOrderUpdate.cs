using System;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// Live update for one futures trigger order, read from a websocket push. Every nullable field
/// stays null when the exchange omits it, so callers must check HasValue before use. CreatedAt and
/// TriggeredAt are plain long, so a missing or null value deserializes as 0 rather than null; treat
/// 0 as "not set". Volume is decimal while the three prices are double, so comparing volume with
/// price mixes types and needs an explicit conversion. OrderId is a long, and OrderIdStr carries
/// the same identifier as text for clients that cannot hold a 64-bit integer exactly. Status,
/// OrderType and ReduceOnly come as raw integers and TriggerType, Offset and OrderPriceType as raw
/// strings; nothing here checks them against the listed values, so an unknown code passes through
/// unchanged.
/// </summary>
public class HtxFutureTriggerOrderUpdate : IWebSocketResponse
{
    /// <summary>
    /// symbol of c-e.g.: ETH/USD_Q
    /// </summary>
    [Newtonsoft.Json.JsonProperty("symbol", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string Symbol { get; set; }

    /// <summary>
    /// contract code. eg: eg: ETH/USD_Q
    /// </summary>
    [Newtonsoft.Json.JsonProperty("contract_code", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string ContractCode { get; set; }

    /// <summary>
    /// margin mode
    /// isolated: Isolated Margin
    /// cross: Cross Margin
    /// </summary>
    [Newtonsoft.Json.JsonProperty("margin_mode", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string MarginMode { get; set; }

    /// <summary>
    /// margin account, same as MarginMode
    /// </summary>
    [Newtonsoft.Json.JsonProperty("margin_account", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string MarginAccount { get; set; }

    /// <summary>
    /// trigger type
    /// ge: Greater than or equal to
    /// le: Less than or equal to
    /// </summary>
    [Newtonsoft.Json.JsonProperty("trigger_type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string TriggerType { get; set; }

    /// <summary>
    /// trigger order volume, with unit contracts
    /// </summary>
    [Newtonsoft.Json.JsonProperty("volume", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public decimal? Volume { get; set; }

    /// <summary>
    /// order_type
    /// 1, open long
    /// 2, open short
    /// 3, close long
    /// 4, close short
    /// </summary>
    [Newtonsoft.Json.JsonProperty("order_type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public int? OrderType { get; set; }

    /// <summary>
    /// Order Direction
    /// buy sell
    /// </summary>
    [Newtonsoft.Json.JsonProperty("direction", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string Direction { get; set; }

    /// <summary>
    /// offset
    /// open: open
    /// close: close
    /// both: double opening
    /// both close: double closing
    /// </summary>
    [Newtonsoft.Json.JsonProperty("offset", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string Offset { get; set; }

    /// <summary>
    /// Leverage
    /// </summary>
    [Newtonsoft.Json.JsonProperty("lever_rate", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public int? LeverRate { get; set; }

    /// <summary>
    /// Order ID
    /// </summary>
    [Newtonsoft.Json.JsonProperty("order_id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long? OrderId { get; set; }

    /// <summary>
    /// order_id_str
    /// </summary>
    [Newtonsoft.Json.JsonProperty("order_id_str", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string OrderIdStr { get; set; }

    /// <summary>
    /// Corresponding trigger order number
    /// </summary>
    [Newtonsoft.Json.JsonProperty("relation_order_id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string RelationOrderId { get; set; }

    /// <summary>
    /// Order Type
    /// limit: Limit order
    /// optimal_5: Best 5 levels
    /// optimal_10: Best 10 Gears
    /// optimal_20: Best 20 Gears
    /// </summary>
    [Newtonsoft.Json.JsonProperty("order_price_type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string OrderPriceType { get; set; }

    /// <summary>
    /// Order status
    /// 1: Not triggered
    /// 2. Triggered and submitted
    /// 10: Not yet submit
    /// 6: fullfill
    /// 7: canceled
    /// 11: cancelling
    /// </summary>
    [Newtonsoft.Json.JsonProperty("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public int? Status { get; set; }

    /// <summary>
    /// order_source
    /// web, web order
    /// api, API order
    /// sys, system order
    /// risk, penalty order
    /// expire, order submission failed, clear the order
    /// if, clear your position by opening a fake order worked
    /// tc, maintenance deadline to cancel the order
    /// dlv, Order cancellation at delivery time
    /// </summary>
    [Newtonsoft.Json.JsonProperty("order_source", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string OrderSource { get; set; }

    /// <summary>
    /// trigger_price
    /// </summary>
    [Newtonsoft.Json.JsonProperty("trigger_price", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public double? TriggerPrice { get; set; }

    /// <summary>
    /// triggered_price
    /// </summary>
    [Newtonsoft.Json.JsonProperty("triggered_price", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public double? TriggeredPrice { get; set; }

    /// <summary>
    /// The triggered order price
    /// </summary>
    [Newtonsoft.Json.JsonProperty("order_price", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public double? OrderPrice { get; set; }

    /// <summary>
    /// Creation time of condition order
    /// </summary>
    [Newtonsoft.Json.JsonProperty("created_at", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long CreatedAt { get; set; }

    /// <summary>
    /// The time the condition was triggered
    /// </summary>
    [Newtonsoft.Json.JsonProperty("triggered_at", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long TriggeredAt { get; set; }

    /// <summary>
    /// order_insert_at
    /// if, clear your position by opening a fake order worked return order_insert_at 
    /// </summary>
    [Newtonsoft.Json.JsonProperty("order_insert_at", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long? OrderInsertAt { get; set; }

    /// <summary>
    /// Timestamp of active cancel order
    /// </summary>
    [Newtonsoft.Json.JsonProperty("canceled_at", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public long? CanceledAt { get; set; }

    /// <summary>
    /// fail_code
    /// </summary>
    [Newtonsoft.Json.JsonProperty("fail_code", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public int? FailCode { get; set; }

    /// <summary>
    /// fail_reason
    /// </summary>
    [Newtonsoft.Json.JsonProperty("fail_reason", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string FailReason { get; set; }

    /// <summary>
    /// Contract type this week – “this_week”
    /// Contract type next week – “next_week”
    /// Contract type this quarter – “quarter”
    /// Contract type next quarter – “next_quarter”
    /// </summary>
    [Newtonsoft.Json.JsonProperty("contract_type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string ContractType { get; set; }

    /// <summary>
    /// Included only when inquiry type contains "contract_type"
    /// Trading pairs:BTC-USD
    /// </summary>
    [Newtonsoft.Json.JsonProperty("pair", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string Pair { get; set; }

    /// <summary>
    /// business_type:Spot futures options Contract
    /// </summary>
    [Newtonsoft.Json.JsonProperty("business_type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string BusinessType { get; set; }

    /// <summary>
    /// reduce_only
    /// </summary>
    [Newtonsoft.Json.JsonProperty("reduce_only", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public int? ReduceOnly { get; set; }
}
