/*
 * Parameters for amending an order, identified by client id, original client id or exchange id;
 * each identifier is omitted when null.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    public class ModifyOrderRequest : IRequest
    {
        [JsonProperty("client_oid", NullValueHandling = NullValueHandling.Ignore)]
        public string ClientOrderId { get; set; }

        [JsonProperty("orig_client_oid", NullValueHandling = NullValueHandling.Ignore)]
        public string OrigClientOrderId { get; set; }

        [JsonProperty("order_id", NullValueHandling = NullValueHandling.Ignore)]
        public string OrderId { get; set; }

        /// <summary>
        /// Unlike the identifiers, new_price and new_quantity have no null handling, so a null
        /// value is sent as an explicit null rather than dropped.
        /// </summary>
        [JsonProperty("new_price")]
        public string NewPrice { get; set; }

        [JsonProperty("new_quantity")]
        public string NewQuantity { get; set; }

        [JsonProperty("new_ref_price", NullValueHandling = NullValueHandling.Ignore)]

        public string NewRefPrice { get; set; }
    }
}
