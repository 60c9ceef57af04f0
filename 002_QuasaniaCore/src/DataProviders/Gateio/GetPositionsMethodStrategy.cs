using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.GateIo.Models.Response;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Lists the futures positions. It runs the client's call that it is made with.</summary>
    public class GetPositionsMethodStrategy : IGetPositionsMethodStrategy
    {
        private readonly Func<Task<List<PositionResponse>>> _call;

        public GetPositionsMethodStrategy(Func<Task<List<PositionResponse>>> call)
        {
            _call = call;
        }

        public Task<List<PositionResponse>> GetPositions()
        {
            return _call();
        }
    }
}
