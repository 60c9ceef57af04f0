using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response
{
    /// <summary>
    /// One open futures position. Numeric fields arrive as JSON strings and are turned into doubles
    /// by StringToDoubleConverter. TotalFee alone uses the nullable converter, so it can stay null
    /// where the other amounts cannot. Price targets, order IDs and timestamps stay as raw strings
    /// and need parsing by the caller.
    /// </summary>
    public class PositionResponseItem
    {
        /// <summary>
        /// Margin currency like USDT
        /// </summary>
        [JsonProperty("marginCoin")]
        public string MarginCoin { get; set; }

        /// <summary>
        /// Trading pair name like BTCUSDT
        /// </summary>
        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        /// <summary>
        /// Positionside - Single position mode returns net, dual position mode returns long or short
        /// </summary>
        [JsonProperty("holdSide")]
        [JsonConverter(typeof(StringEnumConverter))]
        public PositionHoldSide HoldSide { get; set; }

        /// <summary>
        /// Number of position placed, in base currency
        /// </summary>
        [JsonProperty("openDelegateSize")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double OpenDelegateSize { get; set; }

        /// <summary>
        /// Depreciated field. Margin
        /// </summary>
        [JsonProperty("marginSize")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double MarginSize { get; set; }

        /// <summary>
        /// Available amount
        /// </summary>
        [JsonProperty("available")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Available { get; set; }

        /// <summary>
        /// Positions locked due to order placing or plan orderds
        /// </summary>
        [JsonProperty("locked")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Locked { get; set; }

        /// <summary>
        /// Positions total amount = available + locked
        /// </summary>
        [JsonProperty("total")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Total { get; set; }

        /// <summary>
        /// Leverage size
        /// </summary>
        [JsonProperty("leverage")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Leverage { get; set; }

        /// <summary>
        /// Profits have been realized but closed placement has not been made yet
        /// </summary>
        [JsonProperty("achievedProfits")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double AchievedProfits { get; set; }

        /// <summary>
        /// Average price of open
        /// </summary>
        [JsonProperty("openPriceAvg")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double OpenPriceAvg { get; set; }

        /// <summary>
        /// Margin mode: crossed, isolated
        /// </summary>
        [JsonProperty("marginMode")]
        public string MarginMode { get; set; }

        /// <summary>
        /// Position mode: one_way_mode, hedge_mode
        /// </summary>
        [JsonProperty("posMode")]
        public string PosMode { get; set; }

        /// <summary>
        /// Unrealized profit and loss
        /// </summary>
        [JsonProperty("unrealizedPL")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double UnrealizedPnL { get; set; }

        /// <summary>
        /// Estimated liquidation price
        /// </summary>
        [JsonProperty("liquidationPrice")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double LiquidationPrice { get; set; }

        /// <summary>
        /// Remaining to keep the deposit. When this is 1, the position is liquidated
        /// </summary>
        [JsonProperty("keepMarginRate")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double KeepMarginRate { get; set; }

        /// <summary>
        /// Mark price
        /// </summary>
        [JsonProperty("markPrice")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double MarkPrice { get; set; }

        /// <summary>
        /// Breakeven price
        /// </summary>
        [JsonProperty("breakEvenPrice")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double BreakEvenPrice { get; set; }

        /// <summary>
        /// Total transaction fees
        /// </summary>
        [JsonProperty("totalFee")]
        [JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? TotalFee { get; set; }

        /// <summary>
        /// Deducted transaction fees
        /// </summary>
        [JsonProperty("deductedFee")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double DeductedFee { get; set; }

        /// <summary>
        /// Planned position profit price
        /// </summary>
        [JsonProperty("takeProfit")]
        public string TakeProfit { get; set; }

        /// <summary>
        /// Planned position loss price
        /// </summary>
        [JsonProperty("stopLoss")]
        public string StopLoss { get; set; }

        /// <summary>
        /// Plan takeprofit order ID
        /// </summary>
        [JsonProperty("takeProfitId")]
        public string TakeProfitId { get; set; }

        /// <summary>
        /// Plan stoploss order ID
        /// </summary>
        [JsonProperty("stopLossId")]
        public string StopLossId { get; set; }

        /// <summary>
        /// Maintenance margin ratio
        /// </summary>
        [JsonProperty("marginRatio")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double MarginRatio { get; set; }

        /// <summary>
        /// Coin Join Status
        /// </summary>
        [JsonProperty("assetMode")]
        public string AssetMode { get; set; }

        /// <summary>
        /// Creation time
        /// </summary>
        [JsonProperty("cTime")]
        public string CreateTime { get; set; }

        /// <summary>
        /// Last update time
        /// </summary>
        [JsonProperty("uTime")]
        public string UpdateTime { get; set; }
    }
}
