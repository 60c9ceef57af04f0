/*
 * GetServerTimeMethodStrategy implements this by running its constructor's delegate; the clock
 * comes back typed only as object.
 */
using System.Threading.Tasks;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Reads the exchange's clock.</summary>
    public interface IGetServerTimeMethodStrategy
    {
        Task<object> GetServerTime();
    }
}
