/*
 * Newtonsoft.Json fills this class by matching each JsonProperty name to a key in the incoming
 * message, so the C# property names can differ from the wire names. Any key the message omits
 * leaves its property null.
 */
using Newtonsoft.Json;
using System;
using Quasania.Core.DataProviders.Common.Converters;
namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    /// <summary>
    /// Futures balance message. Only AvailableBalance and WalletBalance are parsed to numbers
    /// through StringToDoubleConverter; every other amount, the version and the timestamp
    /// stay as the raw JSON strings.
    /// </summary>
    public class KucoinFutureBalanceResponse
    {
       
        [JsonProperty("crossPosMargin")]
        public string CrossPosMargin { get;set; }

        [JsonProperty("isolatedOrderMargin")]
        public string IsolatedOrderMargin { get; set; }

        [JsonProperty("holdBalance")]
        public string HoldBalance { get; set; }

        [JsonProperty("equity")]
        public string Equity { get; set; }

        /// <summary>
        /// The version is kept as text, so comparing two messages by version means parsing it
        /// first.
        /// </summary>
        [JsonProperty("version")]
        public string Version { get; set; }

        /// <summary>
        /// Because the type is double?, a message without availableBalance leaves this null rather
        /// than 0.
        /// </summary>
        [JsonProperty("availableBalance")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? AvailableBalance { get; set; }

        [JsonProperty("isolatedPosMargin")]
        public string IsolatedPosMargin {get;set;}

        [JsonProperty("maxWithdrawAmount")]
        public string MaxWithdrawAmount { get; set; }

        /// <summary>
        /// Declared as double? like AvailableBalance, so a null value and a value of zero stay
        /// distinct.
        /// </summary>
        [JsonProperty("walletBalance")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? WalletBalance {get;set;}

        [JsonProperty("isolatedFundingFeeMargin")]
        public string IsolatedFundingFeeMargin {get;set;}

        [JsonProperty("crossUnPnl")]
        public string CrossUnPnl {get;set;}

        [JsonProperty("totalCrossMargin")]
        public string TotalCrossMargin { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("isolatedUnPnl")]
        public string IsolatedUnPnl { get; set; }

        [JsonProperty("crossOrderMargin")]
        public string CrossOrderMargin { get; set; }

        /// <summary>
        /// The timestamp is kept as raw text rather than a DateTime, so ordering messages by time
        /// needs a parse first.
        /// </summary>
        [JsonProperty("timestamp")]
        public string Timestamp { get; set; }
    }
}
