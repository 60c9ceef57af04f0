using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets;

/// <summary>
/// The tick of a trade push: the trades since the last push.
/// </summary>
public class HtxTradeTick
{
    [JsonProperty("data")]
    public List<HtxTradeDetail> Data { get; set; }
}
