/*
 * Identifies an order to cancel by exchange id, client id or both; each key is left out of the
 * JSON when null.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    public class CancelOrderRequest
    {
        [JsonProperty("order_id", NullValueHandling = NullValueHandling.Ignore)]
        public string OrderId { get; set; }

        [JsonProperty("client_oid", NullValueHandling = NullValueHandling.Ignore)]
        public string ClientOrderId { get; set; }
    }
}
