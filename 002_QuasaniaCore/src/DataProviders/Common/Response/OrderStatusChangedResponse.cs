using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.Common.Response
{
    /// <summary>
    /// An order changed state (submitted, filled, cancelled, ...).
    /// </summary>
    public class OrderStatusChangedResponse : IResponse
    {
        public Order Order { get; set; }
    }
}
