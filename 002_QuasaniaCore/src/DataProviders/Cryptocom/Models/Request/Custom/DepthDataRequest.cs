using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request.Custom
{
    /// <summary>
    /// Order book subscription of one symbol: its market and the number of levels.
    /// </summary>
    public class DepthDataRequest : IRequest
    {
        public string Symbol { get; set; }

        public CryptocomMarketType MarketType { get; set; }

        public int Levels { get; set; }
    }
}
