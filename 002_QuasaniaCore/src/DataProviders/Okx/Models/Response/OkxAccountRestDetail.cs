/*
 * Represents one currency's balance detail from an OKX account REST reply, with each property
 * bound to a short JSON key by Newtonsoft.Json attributes. Only AvailableBalance and
 * AvailableEquity pass through StringToDoubleConverter into nullable doubles. Every other amount,
 * ratio and time stays the string received, so callers parse those themselves. The two flags are
 * plain booleans.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Okx.Models.Response;

public class OkxAccountRestDetail
{
    /// <summary>
    /// Nullable so the value can stay null. A reply that lacks this key leaves the property unset,
    /// and so null rather than zero.
    /// </summary>
    [JsonProperty("availBal")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? AvailableBalance { get; set; }

    [JsonProperty("availEq")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? AvailableEquity { get; set; }

    /// <summary>
    /// From here on, amounts are kept as the raw strings from the reply. No number parsing happens
    /// during deserialization, so a field that does not parse cannot fail the whole object here.
    /// </summary>
    [JsonProperty("borrowFroz")]
    public string BorrowFrozen { get; set; }

    [JsonProperty("cashBal")]
    public string CashBalance { get; set; }

    [JsonProperty("ccy")]
    public string Currency { get; set; }

    [JsonProperty("crossLiab")]
    public string CrossLiability { get; set; }

    /// <summary>
    /// Non-nullable bool, so a reply without this key reads as false.
    /// </summary>
    [JsonProperty("collateralEnabled")]
    public bool CollateralEnabled { get; set; }

    [JsonProperty("collateralRestrict")]
    public bool CollateralRestrict { get; set; }

    /// <summary>
    /// Kept as a string even though its name reads like a flag, unlike the two bool properties
    /// above.
    /// </summary>
    [JsonProperty("colBorrAutoConversion")]
    public string CollateralBorrowAutoConversion { get; set; }

    [JsonProperty("disEq")]
    public string DiscountEquity { get; set; }

    [JsonProperty("eq")]
    public string Equity { get; set; }

    [JsonProperty("eqUsd")]
    public string EquityUsd { get; set; }

    [JsonProperty("smtSyncEq")]
    public string SmartSyncEquity { get; set; }

    [JsonProperty("spotCopyTradingEq")]
    public string SpotCopyTradingEquity { get; set; }

    [JsonProperty("fixedBal")]
    public string FixedBalance { get; set; }

    [JsonProperty("frozenBal")]
    public string FrozenBalance { get; set; }

    [JsonProperty("imr")]
    public string InitialMarginRequirement { get; set; }

    [JsonProperty("interest")]
    public string Interest { get; set; }

    [JsonProperty("isoEq")]
    public string IsolatedEquity { get; set; }

    [JsonProperty("isoLiab")]
    public string IsolatedLiability { get; set; }

    [JsonProperty("isoUpl")]
    public string IsolatedUnrealizedPnl { get; set; }

    [JsonProperty("liab")]
    public string Liability { get; set; }

    [JsonProperty("maxLoan")]
    public string MaxLoan { get; set; }

    /// <summary>
    /// Ratios such as this one, and the PnL ratios further down, are strings too. Any arithmetic on
    /// them needs an explicit parse by the caller.
    /// </summary>
    [JsonProperty("mgnRatio")]
    public string MarginRatio { get; set; }

    [JsonProperty("mmr")]
    public string MaintenanceMarginRequirement { get; set; }

    [JsonProperty("notionalLever")]
    public string NotionalLeverage { get; set; }

    [JsonProperty("ordFrozen")]
    public string OrderFrozen { get; set; }

    [JsonProperty("rewardBal")]
    public string RewardBalance { get; set; }

    [JsonProperty("spotInUseAmt")]
    public string SpotInUseAmount { get; set; }

    [JsonProperty("clSpotInUseAmt")]
    public string CollateralSpotInUseAmount { get; set; }

    [JsonProperty("maxSpotInUse")]
    public string MaxSpotInUse { get; set; }

    [JsonProperty("spotIsoBal")]
    public string SpotIsolatedBalance { get; set; }

    [JsonProperty("stgyEq")]
    public string StrategyEquity { get; set; }

    [JsonProperty("twap")]
    public string Twap { get; set; }

    /// <summary>
    /// Kept as the string received rather than a DateTime. Any conversion to a time value is left
    /// to whoever reads it.
    /// </summary>
    [JsonProperty("uTime")]
    public string UpdateTime { get; set; }

    [JsonProperty("upl")]
    public string UnrealizedPnl { get; set; }

    [JsonProperty("uplLiab")]
    public string UnrealizedLiability { get; set; }

    [JsonProperty("spotBal")]
    public string SpotBalance { get; set; }

    [JsonProperty("openAvgPx")]
    public string OpenAveragePrice { get; set; }

    [JsonProperty("accAvgPx")]
    public string AccumulatedAveragePrice { get; set; }

    [JsonProperty("spotUpl")]
    public string SpotUnrealizedPnl { get; set; }

    [JsonProperty("spotUplRatio")]
    public string SpotUnrealizedPnlRatio { get; set; }

    /// <summary>
    /// TotalPnl and TotalPnlRatio close the model. Like every amount after AvailableEquity, they
    /// come through unconverted.
    /// </summary>
    [JsonProperty("totalPnl")]
    public string TotalPnl { get; set; }

    [JsonProperty("totalPnlRatio")]
    public string TotalPnlRatio { get; set; }
}
