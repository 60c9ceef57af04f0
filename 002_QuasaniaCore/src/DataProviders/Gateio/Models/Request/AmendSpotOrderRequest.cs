/*
 * Request body for amending a spot order, holding the currency pair, an optional account and the
 * new amount, serialized by Json.NET under snake_case keys.
 */
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Interfaces;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Models.Request
{
    public class AmendSpotOrderRequest : IRequest
    {
        [JsonProperty("currency_pair")]
        public string CurrencyPair { get; set; } = null!;

        /// <summary>
        /// When null, the key is left out of the JSON entirely rather than sent as null.
        /// </summary>
        [JsonProperty("account", NullValueHandling = NullValueHandling.Ignore)]
        public string? Account { get; set; }

        [JsonProperty("amount")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Amount { get; set; }
    }
}
