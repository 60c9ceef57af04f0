using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models
{
    /// <summary>
    /// Null ids are left out of the serialized body, so only the identifiers that were set are
    /// sent.
    /// </summary>
    public class CancelOrderRequest
    {
        private string orderId;
        private string clientOrderId;

        /// <summary>
        /// Cancel order by order id
        /// </summary>
        [JsonProperty("orderId", NullValueHandling = NullValueHandling.Ignore)]
        public string OrderId
        {
            get => orderId;
            set => orderId = value;
        }

        /// <summary>
        /// Cancel order by client specified id
        /// </summary>
        [JsonProperty("clientOid", NullValueHandling = NullValueHandling.Ignore)]
        public string ClientOrderId
        {
            get => clientOrderId;
            set => clientOrderId = value;
        }
    }
}
