/*
 * GateIoRestClientManager holds one of these, and GetFutureOrdersMethodStrategy implements it by
 * running the delegate it was built with.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Lists the open futures orders.</summary>
    public interface IGetFutureOrdersMethodStrategy
    {
        Task<List<FutureOrder>> GetFutureOrders();
    }
}
