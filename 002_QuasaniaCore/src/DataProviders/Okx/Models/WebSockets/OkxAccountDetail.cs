/*
 * Maps one account detail object from an OKX WebSocket JSON payload onto properties through
 * Newtonsoft.Json attributes, with each property bound to a short wire name such as availBal or
 * cashBal. Only two amounts pass through StringToDoubleConverter into numbers, and every other
 * amount, ratio and price stays a nullable string exactly as received, so callers parse those
 * themselves. The class has no behaviour and no shared state, and deserialization alone fills it.
 */
namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

using Quasania.Core.DataProviders.Common.Converters;
using Newtonsoft.Json;

public class OkxAccountDetail
{
    /// <summary>
    /// This field is read through StringToDoubleConverter rather than the default reader. The type
    /// is a non-nullable double, so when availBal is absent from the payload the converter is not
    /// invoked and the value stays 0, which cannot be told apart from a real zero balance.
    /// </summary>
    [JsonProperty("availBal")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double AvailableBalance { get; set; }

    /// <summary>
    /// Like most fields below, this keeps the raw string: no number or culture parsing happens
    /// here, and an absent or null field leaves it null.
    /// </summary>
    [JsonProperty("availEq")]
    public string? AvailableEquity { get; set; }
    
    [JsonProperty("borrowFroz")]
    public string? BorrowFrozen { get; set; }
    
    [JsonProperty("cashBal")]
    public string? CashBalance { get; set; }
    
    [JsonProperty("ccy")]
    public string? Currency { get; set; }
    
    [JsonProperty("coinUsdPrice")]
    public string? CoinUsdPrice { get; set; }
    
    [JsonProperty("crossLiab")]
    public string? CrossLiability { get; set; }
    
    /// <summary>
    /// Both of these are non-nullable bools, so a missing field leaves them false.
    /// </summary>
    [JsonProperty("collateralEnabled")]
    public bool CollateralEnabled { get; set; }
    
    [JsonProperty("collateralRestrict")]
    public bool CollateralRestrict { get; set; }

    [JsonProperty("colBorrAutoConversion")]
    public string? CollateralBorrowAutoConversion { get; set; }
    
    [JsonProperty("disEq")]
    public string? DiscountEquity { get; set; }
    
    [JsonProperty("eq")]
    public string? Equity { get; set; }
    
    [JsonProperty("eqUsd")]
    public string? EquityUsd { get; set; }
    
    [JsonProperty("smtSyncEq")]
    public string? SmartSyncEquity { get; set; }
    
    [JsonProperty("spotCopyTradingEq")]
    public string? SpotCopyTradingEquity { get; set; }
    
    [JsonProperty("fixedBal")]
    public string? FixedBalance { get; set; }
    
    [JsonProperty("frozenBal")]
    public string? FrozenBalance { get; set; }
    
    [JsonProperty("imr")]
    public string? InitialMarginRequirement { get; set; }
    
    [JsonProperty("interest")]
    public string? Interest { get; set; }
    
    [JsonProperty("isoEq")]
    public string? IsolatedEquity { get; set; }
    
    [JsonProperty("isoLiab")]
    public string? IsolatedLiability { get; set; }
    
    [JsonProperty("isoUpl")]
    public string? IsolatedUnrealizedPnl { get; set; }
    
    [JsonProperty("liab")]
    public string? Liability { get; set; }
    
    [JsonProperty("maxLoan")]
    public string? MaxLoan { get; set; }
    
    [JsonProperty("mgnRatio")]
    public string? MarginRatio { get; set; }
    
    [JsonProperty("mmr")]
    public string? MaintenanceMarginRequirement { get; set; }
    
    [JsonProperty("notionalLever")]
    public string? NotionalLeverage { get; set; }
    
    [JsonProperty("ordFrozen")]
    public string? OrderFrozen { get; set; }
    
    [JsonProperty("rewardBal")]
    public string? RewardBalance { get; set; }
    
    [JsonProperty("spotInUseAmt")]
    public string? SpotInUseAmount { get; set; }
    
    [JsonProperty("clSpotInUseAmt")]
    public string? CollateralSpotInUseAmount { get; set; }
    
    [JsonProperty("maxSpotInUseAmt")]
    public string? MaxSpotInUseAmount { get; set; }
    
    [JsonProperty("spotIsoBal")]
    public string? SpotIsolatedBalance { get; set; }
    
    [JsonProperty("stgyEq")]
    public string? StrategyEquity { get; set; }
    
    [JsonProperty("twap")]
    public string? Twap { get; set; }
    
    /// <summary>
    /// This is stored as the string received and is not converted to a date, so callers must
    /// interpret it.
    /// </summary>
    [JsonProperty("uTime")]
    public string? UpdateTime { get; set; }
    
    [JsonProperty("upl")]
    public string? UnrealizedPnl { get; set; }
    
    [JsonProperty("uplLiab")]
    public string? UnrealizedLiability { get; set; }
    
    /// <summary>
    /// Unlike AvailableBalance, this is double?, so a missing spotBal stays null and remains
    /// distinct from 0, although both go through the same converter.
    /// </summary>
    [JsonProperty("spotBal")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? SpotBalance { get; set; }

    [JsonProperty("openAvgPx")]
    public string? OpenAveragePrice { get; set; }
    
    [JsonProperty("accAvgPx")]
    public string? AccumulatedAveragePrice { get; set; }
    
    [JsonProperty("spotUpl")]
    public string? SpotUnrealizedPnl { get; set; }
    
    [JsonProperty("spotUplRatio")]
    public string? SpotUplRatio { get; set; }
    
    [JsonProperty("totalPnl")]
    public string? TotalPnl { get; set; }
    
    [JsonProperty("totalPnlRatio")]
    public string? TotalPnlRatio { get; set; }
}
