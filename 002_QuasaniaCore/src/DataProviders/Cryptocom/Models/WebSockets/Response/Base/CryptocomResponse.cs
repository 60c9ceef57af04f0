using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base
{
    /// <summary>
    /// Please refer to https://exchange-docs.crypto.com/derivatives/index.html#websocket-subscriptions uder "Response Format" for 
    /// the list of data attribute abbreviations below.
    /// </summary>
    public class CryptocomResponse<T> : IWebSocketResponse where T : class
    {
        /// <summary>
        /// Not nullable, so a message without "code" reads as 0 and can't be told apart from an
        /// explicit 0.
        /// </summary>
        [JsonProperty(PropertyName = "code")]
        public int Code { get; set; }
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }
        [JsonProperty(PropertyName = "method")]
        public string? Method { get; set; }
        /// <summary>
        /// The class constraint on T keeps this a nullable reference; it is null when the message
        /// has no result.
        /// </summary>
        [JsonProperty(PropertyName = "result")]
        public T? Result { get; set; }
    }
}
