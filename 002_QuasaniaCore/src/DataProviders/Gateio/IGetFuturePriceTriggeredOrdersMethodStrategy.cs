/*
 * GateIoRestClientManager exposes it as GetFuturePriceTriggeredOrders, and the class of the same
 * name implements it by invoking the delegate passed to its constructor.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Lists the open futures price-triggered orders.</summary>
    public interface IGetFuturePriceTriggeredOrdersMethodStrategy
    {
        Task<List<FuturePriceTriggeredOrderResponse>> GetFuturePriceTriggeredOrders();
    }
}
