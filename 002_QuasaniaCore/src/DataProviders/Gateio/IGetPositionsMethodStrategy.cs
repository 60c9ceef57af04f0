/*
 * GateIoRestClientManager holds one, and GetPositionsMethodStrategy answers by running the
 * delegate it was constructed with.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.GateIo.Models.Response;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Lists the futures positions.</summary>
    public interface IGetPositionsMethodStrategy
    {
        Task<List<PositionResponse>> GetPositions();
    }
}
