using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders;

/// <summary>
/// Envelope for replies whose data is a list. It has no msg field.
/// </summary>
public class BaseCollectionResponse<T> : IResponse where T : class
{
    [JsonProperty("code")]
    public int Code { get; set; }

    [JsonProperty("data")]
    public virtual List<T> Data { get; set; }

    /// <summary>Error or status text of exchanges that send "message".</summary>
    [JsonProperty("message")]
    public string Message { get; set; }

    /// <summary>"ok" or "error" on exchanges that answer with a status.</summary>
    [JsonProperty("status")]
    public string Status { get; set; }

    /// <summary>The operation of a websocket push ("notify", ...).</summary>
    [JsonProperty("op")]
    public string Op { get; set; }

    /// <summary>The topic of a websocket push.</summary>
    [JsonProperty("event")]
    public string Event { get; set; }
}
