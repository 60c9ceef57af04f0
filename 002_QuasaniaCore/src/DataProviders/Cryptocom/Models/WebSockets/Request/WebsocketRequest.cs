using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Request
{
    /// <summary>
    /// Outgoing request body; Id and Method are always written, while null Params and Nonce are
    /// left out of the JSON.
    /// </summary>
    public class WebsocketRequestPayload
    {
        /// <summary>
        /// A number identifying the request
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Method name
        /// </summary>
        [JsonProperty("method")]
        public string? Method { get; set; }

        /// <summary>
        /// Method parameter
        /// </summary>
        [JsonProperty("params", NullValueHandling = NullValueHandling.Ignore)]
        public WebsocketRequestPayloadParams? Params { get; set; }

        /// <summary>
        /// Required by websocket connections
        /// </summary>
        [JsonProperty("nonce", NullValueHandling = NullValueHandling.Ignore)]
        public long? Nonce { get; set; }
    }

    /// <summary>
    /// Each member is left out of the JSON when null, so one class serves subscriptions, scoped
    /// requests and order book options.
    /// </summary>
    public class WebsocketRequestPayloadParams
    { 
        /// <summary>
        /// Channels to subscribe to.
        /// </summary>
        [JsonProperty("channels", NullValueHandling = NullValueHandling.Ignore)]
        public List<string>? Channels { get; set; }

        /// <summary>
        /// Scope of the data to retrieve
        /// </summary>
        [JsonProperty("scope", NullValueHandling = NullValueHandling.Ignore)]
        public string? Scope { get; set;}

        /// <summary>
        /// book_subscription_type for order book data
        /// SNAPSHOT_AND_UPDATE, SNAPSHOT, UPDATE
        /// https://exchange-docs.crypto.com/spot/index.html#websocket-request-messages
        /// </summary>
        [JsonProperty("book_subscription_type", NullValueHandling = NullValueHandling.Ignore)]
        public string? BookSubscriptionType { get; set; }


        /// <summary>
        /// 100, 10
        /// https://exchange-docs.crypto.com/spot/index.html#websocket-request-messages
        /// </summary>
        [JsonProperty("book_update_frequency", NullValueHandling = NullValueHandling.Ignore)]
        public int? BookUpdateFrequency { get; set; }
    }
}
