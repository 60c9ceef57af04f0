using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders;

/// <summary>
/// Generic envelope around the exchange's REST replies. Code is read as an int, and Msg may be
/// null.
/// </summary>
public class BaseApiResponse<T> : IResponse
{
    [JsonProperty("code")]
    public int Code { get; set; }

    [JsonProperty("data")]
    public T Data { get; set; }

    /// <summary>The payload of exchanges that send it under "result".</summary>
    [JsonProperty("result")]
    public T Result { get; set; }

    [JsonProperty("msg")]
    public string? Msg { get; set; }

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
