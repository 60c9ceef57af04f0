using Newtonsoft.Json;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitGet.Models.Request
{
    /// <summary>
    /// Base request model for retrieving order book depth.
    /// </summary>
    public class DepthRequest : IRequest
    {

        /// <summary>
        /// Gets or sets the market type
        /// </summary>
        [DataMember(Order = 1)]
        [JsonIgnore]
        public BitGetMarketType MarketType { get; set; }

        /// <summary>
        /// Gets or sets the trading pair name.
        /// </summary>
        [DataMember(Order = 2)]
        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        /// <summary>
        /// Gets or sets the size of buy and sell orders.
        /// </summary>
        [DataMember(Order = 3)]
        [JsonProperty("limit")]
        public int Limit { get; set; }
    }

    /// <summary>
    /// Request model for retrieving spot order book depth.
    /// </summary>
    public class SpotDepthRequest : DepthRequest
    {
    }

    /// <summary>
    /// Request model for retrieving futures order book depth.
    /// </summary>
    public class FuturesDepthRequest : DepthRequest
    {
        /// <summary>
        /// Gets or Sets the product type.
        /// </summary>
        [DataMember(Order = 4)]
        [JsonProperty("productType")]
        public string ProductType { get; set; }
    }
}
