using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// A spot order as the order endpoints list it. Type joins side and kind ("buy-limit",
/// "sell-market", "buy-limit-fok", ...); CreatedAt is in Unix milliseconds.
/// </summary>
public class HtxSpotOrder
{
    [JsonProperty("id")]
    public long OrderId { get; set; }

    [JsonProperty("client-order-id")]
    public string ClientOrderId { get; set; }

    [JsonProperty("account-id")]
    public long AccountId { get; set; }

    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("state")]
    public string State { get; set; }

    [JsonProperty("source")]
    public string Source { get; set; }

    [JsonProperty("price")]
    public decimal Price { get; set; }

    [JsonProperty("amount")]
    public decimal Amount { get; set; }

    [JsonProperty("created-at")]
    public long CreatedAt { get; set; }
}
