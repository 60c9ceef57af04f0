using Newtonsoft.Json;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    /// <summary>
    /// Top-level envelope whose result is typed as a candlestick result; other result shapes go
    /// through CryptocomResponse&lt;T&gt;.
    /// </summary>
    [DataContract]
    public class CryptocomWebSocketResponse : IWebSocketResponse
    {    
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }
        [JsonProperty(PropertyName = "method")]
        public string? Method { get; set; }
        /// <summary>
        /// Nullable, unlike the generic envelope, so a missing code is told apart from 0.
        /// </summary>
        [JsonProperty(PropertyName = "code")]
        public int? Code { get; set; }
        [JsonProperty(PropertyName = "result")]
        public CryptocomKlineResultModel? Result { get; set; }
    }
}
