using System.Collections.Generic;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.Common.Response
{
    /// <summary>
    /// Historical candles of a request, oldest first; Message tells why IsSucceed is false.
    /// </summary>
    public class HistoricalDataResponse : IResponse
    {
        public bool IsSucceed { get; set; }
        public string Message { get; set; }
        public List<IHistoricalCandle> Candles { get; set; } = new List<IHistoricalCandle>();
    }
}
