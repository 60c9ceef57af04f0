/*
 * Describes an OKX account push message in the shape Newtonsoft.Json deserializes it into. A
 * wrapper holds the subscription argument, paging fields and a list of account snapshots, and each
 * snapshot carries a list of per-currency details. Most numeric fields stay as the raw strings
 * from the payload. Only total equity and unrealized PnL are converted to numbers.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Okx.Enums;
using Quasania.Core.DataProviders.Okx.WebSockets;

namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

/// <summary>
/// Top-level message: Data holds the snapshots, and curPage and lastPage are copied as received,
/// with no check here.
/// </summary>
public class OkxAccountResponse : IWebSocketResponse
{
    [JsonProperty("arg")]
    public OkxAccountArg Arg { get; set; }

    [JsonProperty("eventType")]
    public string EventType { get; set; }

    [JsonProperty("curPage")]
    public int CurrentPage { get; set; }

    [JsonProperty("lastPage")]
    public bool LastPage { get; set; }

    [JsonProperty("data")]
    public List<OkxAccountData> Data { get; set; }
}

public class OkxAccountArg
{
    [JsonProperty("channel")]
    public string Channel { get; set; }

    [JsonProperty("uid")]
    public string Uid { get; set; }

    /// <summary>
    /// Marked JsonIgnore, so deserialization never fills it; it keeps the enum default until code
    /// sets it.
    /// </summary>
    [JsonIgnore]
    public MarketType MarketType { get; set; }
}

public class OkxAccountData
{
    [JsonProperty("adjEq")]
    public string AdjustedEquity { get; set; }

    [JsonProperty("availEq")]
    public string AvailableEquity { get; set; }

    [JsonProperty("borrowFroz")]
    public string BorrowFrozen { get; set; }

    [JsonProperty("details")]
    public List<OkxAccountDetail> Details { get; set; }

    [JsonProperty("imr")]
    public string InitialMarginRequirement { get; set; }

    [JsonProperty("isoEq")]
    public string IsolatedEquity { get; set; }

    [JsonProperty("mgnRatio")]
    public string MarginRatio { get; set; }

    [JsonProperty("mmr")]
    public string MaintenanceMarginRequirement { get; set; }

    [JsonProperty("notionalUsd")]
    public string NotionalUsd { get; set; }

    [JsonProperty("notionalUsdForBorrow")]
    public string NotionalUsdForBorrow { get; set; }

    [JsonProperty("notionalUsdForFutures")]
    public string NotionalUsdForFutures { get; set; }

    [JsonProperty("notionalUsdForOption")]
    public string NotionalUsdForOption { get; set; }

    [JsonProperty("notionalUsdForSwap")]
    public string NotionalUsdForSwap { get; set; }

    [JsonProperty("ordFroz")]
    public string OrderFrozen { get; set; }

    /// <summary>
    /// Runs through StringToDoubleConverter into a nullable double, so it can be used in arithmetic
    /// directly, unlike string siblings such as AvailableEquity.
    /// </summary>
    [JsonProperty("totalEq")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? TotalEquity { get; set; }

    [JsonProperty("uTime")]
    public string UpdateTime { get; set; }

    /// <summary>
    /// Converted the same way as TotalEquity; every other amount in this class stays a string.
    /// </summary>
    [JsonProperty("upl")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? UnrealizedPnl { get; set; }
}
