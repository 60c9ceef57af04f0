using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Request;

/// <summary>
/// The body of a futures leverage change.
/// </summary>
public class KucoinChangeLeverageRequest
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("leverage")]
    public int Leverage { get; set; }

    [JsonProperty("mode")]
    public string Mode { get; set; }
}
