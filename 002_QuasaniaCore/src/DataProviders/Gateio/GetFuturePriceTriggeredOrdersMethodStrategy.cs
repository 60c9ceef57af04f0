using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Lists the open futures price-triggered orders. It runs the client's call that it is made with.</summary>
    public class GetFuturePriceTriggeredOrdersMethodStrategy : IGetFuturePriceTriggeredOrdersMethodStrategy
    {
        private readonly Func<Task<List<FuturePriceTriggeredOrderResponse>>> _call;

        public GetFuturePriceTriggeredOrdersMethodStrategy(Func<Task<List<FuturePriceTriggeredOrderResponse>>> call)
        {
            _call = call;
        }

        public Task<List<FuturePriceTriggeredOrderResponse>> GetFuturePriceTriggeredOrders()
        {
            return _call();
        }
    }
}
