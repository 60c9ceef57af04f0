/*
 * Envelope that wraps a typed params object with the id, method, API key, signature and nonce for
 * a request body. The constructor fills every field except the signature, which must be assigned
 * afterwards.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request;

public class BaseApiRequest<T> : IRequest where T : class
{
    /// <summary>
    /// An int is never null, so id is written every time, as 0 when unset.
    /// </summary>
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

    public BaseApiRequest()
    {
    }

    public BaseApiRequest(int id, string method, long nonce, string apiKey, T @params)
    {
        Id = id;
        Method = method;
        Nonce = nonce;
        Params = @params;
        ApiKey = apiKey;
    }
}
