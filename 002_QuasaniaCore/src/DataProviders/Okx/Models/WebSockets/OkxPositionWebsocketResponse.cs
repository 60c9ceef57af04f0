/*
 * Newtonsoft.Json fills this shape from one positions-channel message: the subscription argument
 * that identifies it, optional paging fields and the list of position records.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Okx.WebSockets;

namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

public class OkxPositionWebsocketResponse : IWebSocketResponse
{
    [JsonProperty("arg")]
    public OkxPositionArg Arg { get; set; } = default!;


    /// <summary>
    /// Ignore skips JSON nulls, so these keep their defaults; without it, a null for the int or
    /// bool fields would fail deserialization.
    /// </summary>
    [JsonProperty("eventType", NullValueHandling = NullValueHandling.Ignore)]
    public string EventType { get; set; } = default!;

    [JsonProperty("curPage", NullValueHandling = NullValueHandling.Ignore)]
    public int CurPage { get; set; }

    [JsonProperty("lastPage", NullValueHandling = NullValueHandling.Ignore)]
    public bool LastPage { get; set; }

    /// <summary>
    /// If the message has no data key, this stays null despite default!.
    /// </summary>
    [JsonProperty("data")]
    public List<OkxPosition> Data { get; set; } = default!;
}

public class OkxPositionArg
{
    [JsonProperty("channel")]
    public string Channel { get; set; }

    [JsonProperty("uid")]
    public string Uid { get; set; }

    [JsonProperty("instType")]
    public string InstType { get; set; } = default!;
}
