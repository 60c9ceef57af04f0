/*
 * Carries the one order a cancel call names, handed to providers as an IRequest.
 */
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.Common.Request
{
    /// <summary>
    /// Cancels Order.
    /// </summary>
    public class CancelOrderRequest : IRequest
    {
        public Order Order { get; set; }
    }
}
