/*
 * Defines the request bodies for cancelling a futures order and a futures stop order. Each is a
 * set of string properties that Newtonsoft.Json writes under snake_case keys.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Htx.Models.Response;

namespace Quasania.Core.DataProviders.Htx.Models.Request
{
    public class HtxCancelFutureOrderRequest
    {
        /// <summary>
        /// No property sets NullValueHandling, so an unset field is written as a JSON null rather
        /// than left out of the body.
        /// </summary>
        [JsonProperty(PropertyName = "order_id")]
        public string OrderId { get; set; }

        [JsonProperty(PropertyName = "client_order_id")]
        public string ClientOrderId { get; set; }

        [JsonProperty(PropertyName = "contract_code")]
        public string ContractCode { get; set; }

        [JsonProperty(PropertyName = "pair")]
        public string Pair { get; set; }

        [JsonProperty(PropertyName = "contract_type")]
        public string ContractType { get; set; }
    }

    /// <summary>
    /// Uses the same keys as the order cancel body except client_order_id, which this type has no
    /// property for.
    /// </summary>
    public class HtxCancelFutureStopOrderRequest
    {
        [JsonProperty(PropertyName = "order_id")]
        public string OrderId { get; set; }

        [JsonProperty(PropertyName = "contract_code")]
        public string ContractCode { get; set; }

        [JsonProperty(PropertyName = "pair")]
        public string Pair { get; set; }

        [JsonProperty(PropertyName = "contract_type")]
        public string ContractType { get; set; }
    }    
}
