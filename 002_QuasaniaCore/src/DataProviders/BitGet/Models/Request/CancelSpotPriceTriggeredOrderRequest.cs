/*
 * Holds the JSON body for canceling a spot price-triggered order by exchange ID or client ID.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.Models.Request
{
    public class CancelSpotPriceTriggeredOrderRequest
    {
        /// <summary>
        /// An unset ID is left out of the JSON entirely.
        /// </summary>
        [JsonProperty("orderId", NullValueHandling = NullValueHandling.Ignore)]
        public string OrderId { get; set; }

        [JsonProperty("clientOid", NullValueHandling = NullValueHandling.Ignore)]
        public string ClientOid { get; set; }
    }
}
