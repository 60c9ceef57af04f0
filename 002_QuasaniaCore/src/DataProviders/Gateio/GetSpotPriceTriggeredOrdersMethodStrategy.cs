using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Lists the open spot price-triggered orders. It runs the client's call that it is made with.</summary>
    public class GetSpotPriceTriggeredOrdersMethodStrategy : IGetSpotPriceTriggeredOrdersMethodStrategy
    {
        private readonly Func<Task<List<SpotPriceTriggeredOrderResponse>>> _call;

        public GetSpotPriceTriggeredOrdersMethodStrategy(Func<Task<List<SpotPriceTriggeredOrderResponse>>> call)
        {
            _call = call;
        }

        public Task<List<SpotPriceTriggeredOrderResponse>> GetSpotPriceTriggeredOrders()
        {
            return _call();
        }
    }
}
