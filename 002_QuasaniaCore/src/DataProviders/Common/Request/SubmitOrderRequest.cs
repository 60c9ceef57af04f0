using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.Common.Request
{
    /// <summary>
    /// Submits Order with the trading options the order window chose.
    /// </summary>
    public class SubmitOrderRequest : IRequest
    {
        public Order Order { get; set; }
        public ITradingOptions TradingOptions { get; set; }
    }
}
