/*
 * Shape of the result object in a candlestick message. Json.NET fills it from the result field,
 * and CryptocomWebSocketResponse holds it as its typed Result.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    public class CryptocomKlineResultModel
    {
        [JsonProperty(PropertyName = "instrument_name")]
        public string? InstrumentName { get; set; }
        [JsonProperty(PropertyName = "subscription")]
        public string? Subscription { get; set; }
        [JsonProperty(PropertyName = "channel")]
        public string? Channel { get; set; }
        [JsonProperty(PropertyName = "interval")]
        public string? Interval { get; set; }
        /// <summary>
        /// Candles arrive as a list; this is null when the data key is absent.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public List<CandleStickData>? Data { get; set; }
    }
}
