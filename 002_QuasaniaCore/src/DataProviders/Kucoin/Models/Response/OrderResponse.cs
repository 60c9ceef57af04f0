using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// The exchange's id of a placed order; a modified order gets a new id.
/// </summary>
public class OrderResponse
{
    [JsonProperty("orderId")]
    public string OrderId { get; set; }

    [JsonProperty("newOrderId")]
    public string NewOrderId { get; set; }
}
