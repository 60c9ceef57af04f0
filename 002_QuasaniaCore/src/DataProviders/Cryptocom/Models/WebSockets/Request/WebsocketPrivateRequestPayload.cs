/*
 * Extends the shared request envelope with the API key and signature, which Json.NET writes as
 * api_key and sig for authenticated requests.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Request
{
    public class WebsocketPrivateRequestPayload : WebsocketRequestPayload
    {
        [JsonProperty("api_key")]
        public string? ApiKey { get; set;}

        /// <summary>
        /// See https://exchange-docs.crypto.com/exchange/v1/rest-ws/index.html#digital-signature
        /// </summary>
        [JsonProperty("sig")]
        public string? Signature { get; set; }
    }
}
