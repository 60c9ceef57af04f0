using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Lists the open futures orders. It runs the client's call that it is made with.</summary>
    public class GetFutureOrdersMethodStrategy : IGetFutureOrdersMethodStrategy
    {
        private readonly Func<Task<List<FutureOrder>>> _call;

        public GetFutureOrdersMethodStrategy(Func<Task<List<FutureOrder>>> call)
        {
            _call = call;
        }

        public Task<List<FutureOrder>> GetFutureOrders()
        {
            return _call();
        }
    }
}
