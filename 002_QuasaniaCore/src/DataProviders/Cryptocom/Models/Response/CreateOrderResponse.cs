using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response
{
    /// <summary>
    /// The ids of a created or amended order.
    /// </summary>
    public class CreateOrderResponse
    {
        [JsonProperty("order_id")]
        public string? OrderId { get; set; }

        [JsonProperty("client_oid")]
        public string? ClientOrderId { get; set; }
    }
}
