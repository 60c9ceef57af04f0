using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response
{
    /// <summary>
    /// One instrument of the exchange's instrument list; sizes stay strings as sent.
    /// </summary>
    public class CryptocomInstrumentResponseItem
    {
        [JsonProperty("symbol")]
        public string? Symbol { get; set; }

        /// <summary>
        /// CCY_PAIR, PERPETUAL_SWAP or FUTURE.
        /// </summary>
        [JsonProperty("inst_type")]
        public string? InstrumentType { get; set; }

        [JsonProperty("base_ccy")]
        public string? BaseCurrency { get; set; }

        [JsonProperty("quote_ccy")]
        public string? QuoteCurrency { get; set; }

        [JsonProperty("price_tick_size")]
        public string? PriceTickSize { get; set; }

        [JsonProperty("qty_tick_size")]
        public string? QtyTickSize { get; set; }
    }
}
