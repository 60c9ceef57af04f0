using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.BitGet.Models.Request
{
    /// <summary>
    /// Request model for batch cancellation of futures price-triggered (plan) orders.
    /// </summary>
    public class CancelFuturesPriceTriggeredOrderRequest
    {
        /// <summary>
        /// Each item names one trigger order, by either its order ID or its client ID.
        /// </summary>
        [JsonProperty("orderIdList")]
        public List<OrderIdListItem> OrderIdList { get; set; }

        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        [JsonProperty("productType")]
        public string ProductType { get; set; }

        /// <summary>
        /// Left out of the JSON when null, so the margin coin is only sent when it has been set.
        /// </summary>
        [JsonProperty("marginCoin", NullValueHandling = NullValueHandling.Ignore)]
        public string MarginCoin { get; set; }
    }

    /// <summary>
    /// Item in orderIdList for batch cancellation of price-triggered orders.
    /// </summary>
    public class OrderIdListItem
    {
        /// <summary>
        /// Null IDs are dropped from the item, so an item can carry only the ID it is set with.
        /// </summary>
        [JsonProperty("orderId", NullValueHandling = NullValueHandling.Ignore)]
        public string OrderId { get; set; }

        [JsonProperty("clientOid", NullValueHandling = NullValueHandling.Ignore)]
        public string ClientOid { get; set; }
    }
}
