/*
 * Same JSON envelope as BaseApiRequest, but without the IRequest interface or a parameterless
 * constructor, so every instance goes through the five-argument constructor.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    public class CryptocomPrivateRequest<T> where T : class
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }

        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("params")]
        public T Params { get; set; }

        [JsonProperty("api_key")]
        public string ApiKey { get; set; }

        [JsonProperty("sig")]
        public string Signature { get; set; }

        [JsonProperty("nonce", NullValueHandling = NullValueHandling.Ignore)]
        public long Nonce { get; set; }

        /// <summary>
        /// Sets everything except Signature, which stays null and is serialized as "sig": null
        /// until it is assigned.
        /// </summary>
        public CryptocomPrivateRequest(int id, string method, long nonce, string apiKey, T @params)
        {
            Id = id;
            Method = method;
            Nonce = nonce;
            Params = @params;
            ApiKey = apiKey;
        }
    }
}
