/*
 * Maps a kline reply with its code, id, method name and optional result.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    /// <summary>
    /// Newtonsoft.Json treats a DataContract class as opt-in, so only members marked JsonProperty
    /// or DataMember are read; each member here carries JsonProperty.
    /// </summary>
    [DataContract]
    public class CryptocomKlineResponse : IWebSocketResponse
    {
        [JsonProperty(PropertyName = "code")]
        public int Code { get; set; }
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }
        [JsonProperty(PropertyName = "method")]
        public string? Method { get; set; }
        [JsonProperty(PropertyName = "result")]
        public CryptocomKlineResultModel? Result { get; set; }

    }
}
