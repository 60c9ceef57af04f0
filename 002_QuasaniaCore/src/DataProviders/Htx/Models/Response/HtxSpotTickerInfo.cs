using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// The 24-hour ticker of one spot pair (/market/tickers): last price and base volume.
/// </summary>
public class HtxSpotTickerInfo
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("close")]
    public double Close { get; set; }

    [JsonProperty("amount")]
    public double Volume24h { get; set; }
}
