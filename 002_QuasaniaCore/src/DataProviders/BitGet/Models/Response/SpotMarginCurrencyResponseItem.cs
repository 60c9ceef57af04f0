using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.Models.Response
{
    /// <summary>
    /// Margin settings for one trading pair. Every numeric limit, ratio, fee and precision is kept
    /// as a string, so the caller must parse each one before using it in arithmetic or rounding.
    /// Only the borrow flags arrive as real booleans.
    /// </summary>
    public class SpotMarginCurrencyResponseItem
    {
        /// <summary>
        /// Trading pair name
        /// </summary>
        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        /// <summary>
        /// Base currency
        /// </summary>
        [JsonProperty("baseCoin")]
        public string BaseCoin { get; set; }

        /// <summary>
        /// Quote currency
        /// </summary>
        [JsonProperty("quoteCoin")]
        public string QuoteCoin { get; set; }

        /// <summary>
        /// Max crossed leverage
        /// </summary>
        [JsonProperty("maxCrossedLeverage")]
        public string MaxCrossedLeverage { get; set; }

        /// <summary>
        /// Max isolated leverage
        /// </summary>
        [JsonProperty("maxIsolatedLeverage")]
        public string MaxIsolatedLeverage { get; set; }

        /// <summary>
        /// Warning risk ratio
        /// </summary>
        [JsonProperty("warningRiskRatio")]
        public string WarningRiskRatio { get; set; }

        /// <summary>
        /// Liquidation risk ratio
        /// </summary>
        [JsonProperty("liquidationRiskRatio")]
        public string LiquidationRiskRatio { get; set; }

        /// <summary>
        /// Minimum order volume
        /// </summary>
        [JsonProperty("minTradeAmount")]
        public string MinTradeAmount { get; set; }

        /// <summary>
        /// Maximum order volume
        /// </summary>
        [JsonProperty("maxTradeAmount")]
        public string MaxTradeAmount { get; set; }

        /// <summary>
        /// Taker fee ratio
        /// </summary>
        [JsonProperty("takerFeeRate")]
        public string TakerFeeRate { get; set; }

        /// <summary>
        /// Maker fee ratio
        /// </summary>
        [JsonProperty("makerFeeRate")]
        public string MakerFeeRate { get; set; }

        /// <summary>
        /// Number of price decimal places
        /// </summary>
        [JsonProperty("pricePrecision")]
        public string PricePrecision { get; set; }

        /// <summary>
        /// Number of base currency decimal places
        /// </summary>
        [JsonProperty("quantityPrecision")]
        public string QuantityPrecision { get; set; }

        /// <summary>
        /// Minimum order value
        /// </summary>
        [JsonProperty("minTradeUSDT")]
        public string MinTradeUsdt { get; set; }

        /// <summary>
        /// If able to borrow
        /// </summary>
        [JsonProperty("isBorrowable")]
        public bool IsBorrowable { get; set; }

        /// <summary>
        /// Minimum borrowing amount
        /// </summary>
        [JsonProperty("userMinBorrow")]
        public string UserMinBorrow { get; set; }

        /// <summary>
        /// Status: online / offline
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// If isolated margin is available for base currency
        /// </summary>
        [JsonProperty("isIsolatedBaseBorrowable")]
        public bool IsIsolatedBaseBorrowable { get; set; }

        /// <summary>
        /// If isolated margin is available for quote currency
        /// </summary>
        [JsonProperty("isIsolatedQuoteBorrowable")]
        public bool IsIsolatedQuoteBorrowable { get; set; }

        /// <summary>
        /// If cross margin is available
        /// </summary>
        [JsonProperty("isCrossBorrowable")]
        public bool IsCrossBorrowable { get; set; }
    }
}
