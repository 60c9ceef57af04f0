using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.Interfaces
{
    /// <summary>
    /// The data side of a connection: instruments, tickers and historical candles.
    /// </summary>
    public interface IDataProvider
    {
        Task<IEnumerable<object>> FindInstruments(IRequest request);
        Task<IEnumerable<object>> GetInstruments();
        Task<IEnumerable<object>> GetTickers();
        Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request);
    }
}
