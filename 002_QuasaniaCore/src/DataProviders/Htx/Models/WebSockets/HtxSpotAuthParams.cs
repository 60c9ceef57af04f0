/*
 * Serialized with Newtonsoft.Json as the params object of HtxSpotAuthPayload, under the camelCase
 * names its attributes give.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets;

/// <summary>
/// The signature parameters of the spot stream login (signature version 2.1).
/// </summary>
public class HtxSpotAuthParams
{
    [JsonProperty("authType")]
    public string AuthType { get; set; }

    [JsonProperty("accessKey")]
    public string AccessKey { get; set; }

    [JsonProperty("signatureMethod")]
    public string SignatureMethod { get; set; }

    [JsonProperty("signatureVersion")]
    public string SignatureVersion { get; set; }

    [JsonProperty("timestamp")]
    public string Timestamp { get; set; }

    /// <summary>
    /// Sent as given; nothing here computes or encodes the signature.
    /// </summary>
    [JsonProperty("signature")]
    public string Signature { get; set; }
}
