using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx;

/// <summary>
/// HTX's list reply and push envelope: the shared envelope plus the "ticks" list that the swap
/// market endpoints send instead of "data".
/// </summary>
public class BaseCollectionResponse<T> : Quasania.Core.DataProviders.BaseCollectionResponse<T>, IWebSocketResponse
    where T : class
{
    [JsonProperty("ticks")]
    public List<T> Ticks { get; set; }
}
