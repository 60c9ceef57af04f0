using System.Threading.Tasks;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Reads the leverage of an instrument's position.</summary>
    public interface IGetLeverageMethodStrategy
    {
        Task<double> GetLeverage(Instrument instrument);
    }
}
