using System.Threading.Tasks;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Sets the leverage of an instrument's position; true when the exchange accepted it.</summary>
    public interface IChangeInitialLeverageMethodStrategy
    {
        Task<bool> ChangeInitialLeverage(Instrument instrument, double leverage);
    }
}
