using Newtonsoft.Json;
using Quasania.Core.DataProviders.Htx.Enums;

namespace Quasania.Core.DataProviders.Htx;

/// <summary>
/// HTX's reply and push envelope: the shared envelope plus the "tick" of market pushes. The
/// websocket client stamps the market type, symbol and lot size of its subscription on depth
/// pushes, which do not carry them.
/// </summary>
public class BaseApiResponse<T> : Quasania.Core.DataProviders.BaseApiResponse<T>, IWebSocketResponse
{
    [JsonProperty("tick")]
    public T Tick { get; set; }

    [JsonIgnore]
    public MarketType Type { get; set; }

    [JsonIgnore]
    public string Symbol { get; set; }

    [JsonIgnore]
    public double MinLotSize { get; set; }
}
