using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;

namespace Quasania.Core.DataProviders.BitGet.Models.Request
{
    /// <summary>
    /// Cancel spot order request model.
    /// </summary>
    public class CancelSpotOrderRequest
    {
        /// <summary>
        /// Gets or sets the trading pair name.
        /// [Required]
        /// </summary>
        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        /// <summary>
        /// Gets or sets the order ID.
        /// [Optional]
        /// </summary>
        [JsonProperty("orderId", NullValueHandling = NullValueHandling.Ignore)]
        public string OrderId { get; set; }

        /// <summary>
        /// Gets or sets the customized trading pair name 
        /// [Optional]
        /// </summary>
        [JsonProperty("clientOid", NullValueHandling = NullValueHandling.Ignore)]
        public string ClientOid { get; set; }

        /// <summary>
        /// 订单请求类型 可以用来区分，请求的是TP/SL的条件单
        /// [Required]
        /// </summary>
        [JsonProperty("tpslType")]
        public string TpSlType { get; set; } = BitGetOrderRequestType.Normal;
    }
}
