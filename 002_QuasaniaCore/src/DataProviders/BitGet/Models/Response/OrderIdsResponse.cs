using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.Models.Response
{
    /// <summary>
    /// Both identifiers are kept as text exactly as the exchange returns them, so they can be
    /// echoed back in later requests without any conversion.
    /// </summary>
    public class OrderIdsResponse
    {
        /// <summary>
        /// Order ID
        /// </summary>
        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        /// <summary>
        /// Customized order ID
        /// </summary>
        [JsonProperty("clientOid")]
        public string ClientOid { get; set; }
    }
}
