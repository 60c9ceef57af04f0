using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.Enums;

namespace Quasania.Core.DataProviders.Kucoin.Models
{
    /// <summary>
    /// Null ids are left out of the serialized body, so only the identifiers that were set are
    /// sent.
    /// </summary>
    public class CancelOrderRequest : IRequest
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

        /// <summary>
        /// The market of the order, which picks the cancel address; not sent.
        /// </summary>
        [JsonIgnore]
        public KucoinMarketType MarketType { get; set; }

        [JsonIgnore]
        public string Symbol { get; set; }

        [JsonIgnore]
        public OrderType OrderType { get; set; }

        [JsonIgnore]
        public bool IsMargin { get; set; }
    }
}
