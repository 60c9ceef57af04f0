using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// The leverage of a futures symbol's position.
/// </summary>
public class KucoinLeverageData
{
    [JsonProperty("realLeverage")]
    public double Leverage { get; set; }
}
