using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Request
{
    /// <summary>The auth part of a private subscribe: method "api_key", the key and the signature.</summary>
    public class AuthenticationPayload
    {
        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("KEY")]
        public string ApiKey { get; set; }

        [JsonProperty("SIGN")]
        public string Signature { get; set; }
    }
}
