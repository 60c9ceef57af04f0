using Newtonsoft.Json;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request.Custom
{
    /// <summary>
    /// Ticker request of one market. The exchange takes no market parameter, so the market is
    /// not sent; the client tags the answer with it.
    /// </summary>
    public class TickersRequest : IRequest
    {
        [JsonIgnore]
        public CryptocomMarketType MarketType { get; set; }
    }
}
