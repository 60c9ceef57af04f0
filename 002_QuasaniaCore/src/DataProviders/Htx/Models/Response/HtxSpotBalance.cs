using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// One balance of an account: a currency's "trade" (available) or "frozen" amount.
/// </summary>
public class HtxSpotBalance
{
    [JsonProperty("currency")]
    public string Currency { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("balance")]
    public decimal? Balance { get; set; }
}
