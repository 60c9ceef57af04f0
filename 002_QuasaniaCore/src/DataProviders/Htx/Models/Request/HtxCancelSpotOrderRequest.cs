using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Htx.Models.Request
{
    /// <summary>
    /// Field names use hyphens ("order-id") as the spot endpoint expects, unlike the underscore
    /// names of the futures requests.
    /// </summary>
    public class HtxCancelSpotOrderRequest
    {
        /// <summary>
        /// Order ID to be cancelled
        /// </summary>
        [JsonProperty(PropertyName = "order-id")]
        public string OrderId { get; set; }

        /// <summary>
        /// Trading symbol, e.g. "btcusdt", "bccbtc"
        /// </summary>
        [JsonProperty(PropertyName = "symbol")]
        public string Symbol { get; set; }
    }

    /// <summary>
    /// Only client order ids are sent. A null list is still serialized as "clientOrderIds": null
    /// because no null handling is set.
    /// </summary>
    public class HtxCancelSpotStopOrderRequest { 
        /// <summary>
        /// Defines the conditional order identifier defined by the customer. Ouput contains only the identifier if the batch order placed using this parameter is successful. A maximum of 10 orders can be batch cancelled each time. Enter in reverse chronological order, with the latest conditional order at the front.
        /// </summary>
        [JsonProperty(PropertyName = "clientOrderIds")]
        public List<string> ClientOrderIds { get; set; }
    }
}
