using System;
using System.Threading.Tasks;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Reads the exchange's clock. It runs the client's call that it is made with.</summary>
    public class GetServerTimeMethodStrategy : IGetServerTimeMethodStrategy
    {
        private readonly Func<Task<object>> _call;

        public GetServerTimeMethodStrategy(Func<Task<object>> call)
        {
            _call = call;
        }

        public Task<object> GetServerTime()
        {
            return _call();
        }
    }
}
