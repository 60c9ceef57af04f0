/*
 * Maps the single-letter JSON keys v and t to a string Value and a long TimeStamp; parse Value
 * before doing arithmetic.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base;
using Quasania.Core.DataProviders.Cryptocom.Models.Shared;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    public class CryptocomMarkPriceResponseItem
    {
        [JsonProperty("v")]
        public string? Value { get; set; }

        [JsonProperty("t")]
        public long TimeStamp { get; set; }
    }
}
