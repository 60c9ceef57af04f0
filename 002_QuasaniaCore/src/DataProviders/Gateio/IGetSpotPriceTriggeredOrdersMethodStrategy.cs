/*
 * GateIoRestClientManager exposes it as GetSpotPriceTriggeredOrders, and
 * GetSpotPriceTriggeredOrdersMethodStrategy answers by invoking the delegate it is built with.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Lists the open spot price-triggered orders.</summary>
    public interface IGetSpotPriceTriggeredOrdersMethodStrategy
    {
        Task<List<SpotPriceTriggeredOrderResponse>> GetSpotPriceTriggeredOrders();
    }
}
