/*
 * Json.NET fills TradeResponseResult from a result object, and each element of its data array
 * becomes a CryptocomTradeResponseItem through single-letter keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    public class TradeResponseResult 
    {
        [JsonProperty(PropertyName = "channel")]
        public string? Channel { get; set; }

        [JsonProperty(PropertyName = "data")]
        public List<CryptocomTradeResponseItem>? Data { get; set; }

        [JsonProperty(PropertyName = "instrument_name")]
        public string? InstrumentName { get; set; }

        [JsonProperty(PropertyName = "subscription")]
        public string? Subscription { get; set; }
    }

    /// <summary>
    /// Trade id, price and quantity stay strings, so ids compare as text and amounts must be
    /// parsed; TimeStamp alone is a long.
    /// </summary>
    public class CryptocomTradeResponseItem
    {
        [JsonProperty(PropertyName = "d")]
        public string? TradeId { get; set; }
        [JsonProperty(PropertyName = "i")]
        public string? InstrumentName { get; set; }
        [JsonProperty(PropertyName = "p")]
        public string? Price { get; set; }
        [JsonProperty(PropertyName = "q")]
        public string? Quantity { get; set; }
        [JsonProperty(PropertyName = "s")]
        public string? Side { get; set; }
        /// <summary>
        /// Non-nullable, so an entry without t reads as 0.
        /// </summary>
        [JsonProperty(PropertyName = "t")]
        public long TimeStamp { get; set; }
    }

}
