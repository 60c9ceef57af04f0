using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// A futures position; CurrentQty counts contracts, negative for a short.
/// </summary>
public class PositionResponse
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("isOpen")]
    public bool IsOpen { get; set; }

    [JsonProperty("currentQty")]
    public double CurrentQty { get; set; }

    [JsonProperty("avgEntryPrice")]
    public double AvgEntryPrice { get; set; }

    [JsonProperty("realLeverage")]
    public double RealLeverage { get; set; }
}
