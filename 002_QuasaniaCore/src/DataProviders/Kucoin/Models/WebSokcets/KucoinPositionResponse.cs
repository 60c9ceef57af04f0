/*
 * Plain Newtonsoft.Json data holders for KuCoin futures messages: a position snapshot, a funding
 * settlement record, and the reply to a risk limit change. Each property is bound to its JSON key
 * by the attribute string, not by the C# name, so renaming a property is harmless but editing the
 * string changes which key is read. The classes hold no logic and share no state; the deserializer
 * fills the properties and readers use them as they arrive.
 */
namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    /// <summary>
    /// Nullable members such as MaintMarginReq or Leverage accept a JSON null or a missing key and
    /// stay null. Non-nullable ones such as MarkPrice or IsOpen fall back to zero or false when the
    /// key is absent, and Newtonsoft throws on an explicit null for them. Switching a member
    /// between the two forms therefore changes which messages parse.
    /// </summary>
    public class KucoinPositionResponse
    {
        [Newtonsoft.Json.JsonProperty("symbol")] public string Symbol { get; set; }
        [Newtonsoft.Json.JsonProperty("maintMarginReq")] public decimal? MaintMarginReq { get; set; }
        [Newtonsoft.Json.JsonProperty("riskLimit")] public decimal? RiskLimit { get; set; }
        [Newtonsoft.Json.JsonProperty("realLeverage")] public decimal? RealLeverage { get; set; }
        [Newtonsoft.Json.JsonProperty("crossMode")] public bool CrossMode { get; set; }
        [Newtonsoft.Json.JsonProperty("delevPercentage")] public decimal DelevPercentage { get; set; }
        [Newtonsoft.Json.JsonProperty("openingTimestamp")] public long OpeningTimestamp { get; set; }
        [Newtonsoft.Json.JsonProperty("autoDeposit")] public bool? AutoDeposit { get; set; }
        [Newtonsoft.Json.JsonProperty("currentTimestamp")] public long? CurrentTimestamp { get; set; }
        /// <summary>
        /// CurrentQty is the only amount read as double rather than decimal, so it carries binary
        /// rounding; keep that in mind when comparing or converting it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("currentQty")] public double CurrentQty { get; set; }
        [Newtonsoft.Json.JsonProperty("currentCost")] public decimal CurrentCost { get; set; }
        [Newtonsoft.Json.JsonProperty("currentComm")] public decimal? CurrentComm { get; set; }
        [Newtonsoft.Json.JsonProperty("unrealisedCost")] public decimal UnrealisedCost { get; set; }
        [Newtonsoft.Json.JsonProperty("realisedCost")] public decimal RealisedCost { get; set; }
        [Newtonsoft.Json.JsonProperty("isOpen")] public bool IsOpen { get; set; }
        [Newtonsoft.Json.JsonProperty("markPrice")] public decimal MarkPrice { get; set; }
        [Newtonsoft.Json.JsonProperty("markValue")] public decimal MarkValue { get; set; }
        [Newtonsoft.Json.JsonProperty("posCost")] public decimal PosCost { get; set; }
        [Newtonsoft.Json.JsonProperty("posCross")] public decimal? PosCross { get; set; }
        [Newtonsoft.Json.JsonProperty("posInit")] public decimal PosInit { get; set; }
        [Newtonsoft.Json.JsonProperty("posComm")] public decimal? PosComm { get; set; }
        [Newtonsoft.Json.JsonProperty("posLoss")] public decimal? PosLoss { get; set; }
        [Newtonsoft.Json.JsonProperty("posFunding")] public decimal? PosFunding { get; set; }
        [Newtonsoft.Json.JsonProperty("posMargin")] public decimal PosMargin { get; set; }
        [Newtonsoft.Json.JsonProperty("posMaint")] public decimal? PosMaint { get; set; }
        [Newtonsoft.Json.JsonProperty("maintMargin")] public decimal? MaintMargin { get; set; }
        [Newtonsoft.Json.JsonProperty("avgEntryPrice")] public decimal AvgEntryPrice { get; set; }
        [Newtonsoft.Json.JsonProperty("liquidationPrice")] public decimal LiquidationPrice { get; set; }
        [Newtonsoft.Json.JsonProperty("bankruptPrice")] public decimal BankruptPrice { get; set; }
        [Newtonsoft.Json.JsonProperty("settleCurrency")] public string SettleCurrency { get; set; }
        /// <summary>
        /// ChangeReason, MarginMode and PositionSide are kept as raw strings with no enum mapping,
        /// so unknown values pass through unchanged and missing keys give null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("changeReason")] public string ChangeReason { get; set; }
        [Newtonsoft.Json.JsonProperty("riskLimitLevel")] public int? RiskLimitLevel { get; set; }
        [Newtonsoft.Json.JsonProperty("realisedGrossCost")] public decimal? RealisedGrossCost { get; set; }
        [Newtonsoft.Json.JsonProperty("realisedGrossPnl")] public decimal? RealisedGrossPnl { get; set; }
        [Newtonsoft.Json.JsonProperty("realisedPnl")] public decimal RealisedPnl { get; set; }
        [Newtonsoft.Json.JsonProperty("unrealisedPnl")] public decimal UnrealisedPnl { get; set; }
        [Newtonsoft.Json.JsonProperty("unrealisedPnlPcnt")] public decimal UnrealisedPnlPcnt { get; set; }
        [Newtonsoft.Json.JsonProperty("unrealisedRoePcnt")] public decimal UnrealisedRoePcnt { get; set; }
        [Newtonsoft.Json.JsonProperty("leverage")] public decimal? Leverage { get; set; }
        [Newtonsoft.Json.JsonProperty("marginMode")] public string MarginMode { get; set; }
        [Newtonsoft.Json.JsonProperty("positionSide")] public string PositionSide { get; set; }
    }
    /// <summary>
    /// Every numeric member of the funding record is non-nullable, so a message with null in any of
    /// them fails to deserialize instead of producing a partial object.
    /// </summary>
    public class KucoinPositionSettlement
    {
        [Newtonsoft.Json.JsonProperty("fundingTime")] public long FundingTime { get; set; }
        [Newtonsoft.Json.JsonProperty("qty")] public decimal Qty { get; set; }
        [Newtonsoft.Json.JsonProperty("markPrice")] public decimal MarkPrice { get; set; }
        [Newtonsoft.Json.JsonProperty("fundingRate")] public decimal FundingRate { get; set; }
        [Newtonsoft.Json.JsonProperty("fundingFee")] public decimal FundingFee { get; set; }
        /// <summary>
        /// The payload key is the short ts while the property is Timestamp, so searches by one name
        /// will not find the other.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ts")] public long Timestamp { get; set; }
        [Newtonsoft.Json.JsonProperty("settleCurrency")] public string SettleCurrency { get; set; }
    }
    /// <summary>
    /// Success and RiskLimitLevel default to false and 0 when their keys are absent, so a missing
    /// key reads the same as a failed request at level 0. Msg carries the accompanying text.
    /// </summary>
    public class KucoinAdjustRiskLimit
    {
        [Newtonsoft.Json.JsonProperty("success")] public bool Success { get; set; }
        [Newtonsoft.Json.JsonProperty("riskLimitLevel")] public int RiskLimitLevel { get; set; }
        [Newtonsoft.Json.JsonProperty("msg")] public string Msg { get; set; }
    }
}
