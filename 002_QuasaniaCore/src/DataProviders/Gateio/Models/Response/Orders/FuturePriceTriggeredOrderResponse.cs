/*
 * Describes the JSON shape of a price-triggered futures order as Newtonsoft.Json reads it. The
 * outer object carries identity, timing and status, and its "initial" and "trigger" members
 * deserialize into the Initial and Trigger types below. Converters turn the two epoch timestamps
 * into DateTime, the status string into an enum and the initial price into a double. Every other
 * value keeps the JSON type it arrives with.
 */
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.GateIo.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Quasania.Core.DataProviders.GateIo.Models.Response.Orders;

public class FuturePriceTriggeredOrderResponse
{
    [JsonProperty("initial")]
    public Initial Initial { get; set; } = default!;

    [JsonProperty("trigger")]
    public Trigger Trigger { get; set; } = default!;

    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("user")]
    public int User { get; set; }

    /// <summary>
    /// If create_time is missing from the payload the converter is never invoked and the property
    /// stays DateTime.MinValue, so an absent time cannot be told apart by a null check; the same
    /// holds for FinishTime below.
    /// </summary>
    [JsonProperty("create_time"), JsonConverter(typeof(EpochTimeConverter))]
    public DateTime CreateTime { get; set; } = default!;

    [JsonProperty("finish_time"), JsonConverter(typeof(EpochTimeConverter))]
    public DateTime FinishTime { get; set; } = default!;

    [JsonProperty("trade_id")]
    public int TradeId { get; set; }

    /// <summary>
    /// An absent status leaves the enum at its zero value rather than null, so a missing status and
    /// the first enum member look the same to callers.
    /// </summary>
    [JsonProperty("status"), JsonConverter(typeof(StringEnumConverter))]
    public FuturePriceTriggeredOrderStatus Status { get; set; } = default!;

    [JsonProperty("finish_as")]
    public string? FinishAs { get; set; } = default!;

    [JsonProperty("reason")]
    public string? Reason { get; set; }

    [JsonProperty("order_type")]
    public string OrderType { get; set; } = default!;

    [JsonProperty("me_order_id")]
    public int MeOrderId { get; set; }
}

public class Initial
{
    [JsonProperty("contract")]
    public string Contract { get; set; } = default!;

    [JsonProperty("size")]
    public int Size { get; set; }

    /// <summary>
    /// Initial.Price is read through a converter into a double, whereas Trigger.Price below is kept
    /// as the raw string, so the two prices need different handling before they can be compared.
    /// </summary>
    [JsonProperty("price"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Price { get; set; }

    [JsonProperty("close")]
    public bool Close { get; set; }

    [JsonProperty("tif")]
    public string Tif { get; set; } = default!;

    [JsonProperty("text")]
    public string Text { get; set; } = default!;

    [JsonProperty("reduce_only")]
    public bool ReduceOnly { get; set; }

    [JsonProperty("auto_size")]
    public string AutoSize { get; set; } = default!;

    [JsonProperty("is_reduce_only")]
    public bool IsReduceOnly { get; set; }

    [JsonProperty("is_close")]
    public bool IsClose { get; set; }
}

public class Trigger
{
    [JsonProperty("strategy_type")]
    public int StrategyType { get; set; }

    [JsonProperty("price_type")]
    public int PriceType { get; set; }

    [JsonProperty("price")]
    public string Price { get; set; } = default!;

    [JsonProperty("rule")]
    public int Rule { get; set; }

    [JsonProperty("expiration")]
    public int Expiration { get; set; }
}
