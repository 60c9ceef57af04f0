using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Request;

/// <summary>
/// The body of an order change: the order and its new size and price as texts; unset values are
/// left out.
/// </summary>
[JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
public class ModifyOrderRequest
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("orderId")]
    public string OrderId { get; set; }

    [JsonProperty("newSize")]
    public string NewSize { get; set; }

    [JsonProperty("newPrice")]
    public string NewPrice { get; set; }
}
