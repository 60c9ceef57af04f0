using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response
{
    /// <summary>
    /// The ids of a cancelled order.
    /// </summary>
    public class CancelOrderResponse
    {
        [JsonProperty("order_id")]
        public string? OrderId { get; set; }

        [JsonProperty("client_oid")]
        public string? ClientOrderId { get; set; }
    }
}
