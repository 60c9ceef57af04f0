/*
 * Contract for a data-server client: it holds a timestamp offset, a server name and a message, and
 * it can test a connection, fetch candles and disconnect.
 */
using System;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.DataServerApi.Models.Response;

namespace Quasania.Core.DataProviders.Interfaces
{
    public interface IDataServerApiClient
    {
        TimeSpan TimestampOffset { get; set; }

        string ServerName { get; set; }
        string Message { get; set; }
    
        Task<IResponse> TestConnection(IRequest request);
        /// <summary>
        /// Every argument is passed as a string, dates and time frame included, and the interface
        /// fixes no format for them.
        /// </summary>
        Task<CandlesResponse> GetCandles(string provider, string net, string type, string symbol, string timeFrame, string dateStart, string dateEnd, string path);
        void Disconnect();
    }
}
