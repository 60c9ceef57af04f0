/*
 * Holds the JSON body for canceling a cross-margin order, naming the symbol and the order's
 * exchange ID or client ID.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.Models.Request
{
    public class CancelMarginCrossRequest
    {
        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        /// <summary>
        /// Both IDs are always written, so an unset ID is sent as JSON null.
        /// </summary>
        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        [JsonProperty("clientOid")]
        public string ClientOid { get; set; }
    }
}
