using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.Interfaces
{
    /// <summary>
    /// The data side of a connection: instruments, tickers and historical candles.
    /// </summary>
    public interface IDataProvider
    {
        Task<IEnumerable<object>> GetInstruments();

        /// <summary>Instruments matching a search; providers without a search find none.</summary>
        Task<IEnumerable<object>> FindInstruments(IRequest request)
        {
            return Task.FromResult(Enumerable.Empty<object>());
        }

        /// <summary>Last prices and volumes; providers without tickers have none.</summary>
        Task<IEnumerable<object>> GetTickers()
        {
            return Task.FromResult(Enumerable.Empty<object>());
        }

        Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request);
    }
}
