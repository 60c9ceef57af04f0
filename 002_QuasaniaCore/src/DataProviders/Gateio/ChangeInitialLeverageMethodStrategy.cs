using System;
using System.Threading.Tasks;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Sets the leverage of an instrument's position; true when the exchange accepted it. It runs the client's call that it is made with.</summary>
    public class ChangeInitialLeverageMethodStrategy : IChangeInitialLeverageMethodStrategy
    {
        private readonly Func<Instrument, double, Task<bool>> _call;

        public ChangeInitialLeverageMethodStrategy(Func<Instrument, double, Task<bool>> call)
        {
            _call = call;
        }

        public Task<bool> ChangeInitialLeverage(Instrument instrument, double leverage)
        {
            return _call(instrument, leverage);
        }
    }
}
