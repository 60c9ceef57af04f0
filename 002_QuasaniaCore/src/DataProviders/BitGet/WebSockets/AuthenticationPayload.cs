using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.WebSockets
{
    /// <summary>
    /// Login arguments; the server checks Signature against ApiKey, Passphrase and Timestamp.
    /// </summary>
    public class AuthenticationPayload
    {
        //The string of the ApiKey that has been applied
        [JsonProperty("apiKey")]
        public string ApiKey { get; set; }

        //The passphrase that was created when generating the Apikey
        [JsonProperty("passphrase")]
        public string Passphrase { get; set; }

        // UTC timestamps in milliseconds -1 hour after sending the message
        [JsonProperty("timestamp")]
        public string Timestamp { get; set; }

        //Use the HMAC SHA256 method to encrypt the signed string
        [JsonProperty("sign")]
        public string Signature { get; set; }
    }
}
