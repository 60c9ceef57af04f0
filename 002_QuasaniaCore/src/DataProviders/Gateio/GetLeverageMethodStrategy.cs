using System;
using System.Threading.Tasks;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Reads the leverage of an instrument's position. It runs the client's call that it is made with.</summary>
    public class GetLeverageMethodStrategy : IGetLeverageMethodStrategy
    {
        private readonly Func<Instrument, Task<double>> _call;

        public GetLeverageMethodStrategy(Func<Instrument, Task<double>> call)
        {
            _call = call;
        }

        public Task<double> GetLeverage(Instrument instrument)
        {
            return _call(instrument);
        }
    }
}
