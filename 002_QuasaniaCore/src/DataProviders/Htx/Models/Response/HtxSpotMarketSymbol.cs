using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// The order limits of one spot pair: minimum order amount and minimum order value.
/// </summary>
public class HtxSpotMarketSymbol
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("minoa")]
    public double MinOrderAmount { get; set; }

    [JsonProperty("minov")]
    public double MinOrderValue { get; set; }
}
