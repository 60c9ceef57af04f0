/*
 * Holds one entry of the markets endpoint for the instrument manager. The text fields arrive as
 * they are. The decimals are read as JSON integers. Only the minimum order value goes through
 * StringToDoubleConverter, because it arrives as a string.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitStamp.Models.Response
{
    /// <summary>
    /// One market of the markets endpoint, e.g. name "BTC/USD", market_symbol "btcusd", trading
    /// "Enabled", market_type "SPOT".
    /// </summary>
    public class BitStampInstrumentResponseItem
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("market_symbol")]
        public string MarketSymbol { get; set; }

        [JsonProperty("base_currency")]
        public string BaseCurrency { get; set; }

        [JsonProperty("base_decimals")]
        public int BaseDecimals { get; set; }

        [JsonProperty("counter_currency")]
        public string CounterCurrency { get; set; }

        [JsonProperty("counter_decimals")]
        public int CounterDecimals { get; set; }

        /// <summary>
        /// Sent as a string, so it needs the converter; without it, a numeric double property would
        /// not take the quoted value.
        /// </summary>
        [JsonProperty("minimum_order_value"), JsonConverter(typeof(StringToDoubleConverter))]
        public double MinimumOrderValue { get; set; }

        /// <summary>
        /// Kept as raw text; the model does not turn it into a flag.
        /// </summary>
        [JsonProperty("trading")]
        public string Trading { get; set; }

        /// <summary>
        /// Left as text because the client matches it case-insensitively against Spot's EnumMember
        /// value rather than binding it to the enum.
        /// </summary>
        [JsonProperty("market_type")]
        public string MarketType { get; set; }
    }
}
