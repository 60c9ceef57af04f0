using System.Collections.Generic;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.GateIo.Models
{
    /// <summary>The tickers of the spot pairs and USDT futures contracts.</summary>
    public class GateIoInstrumentTickersResponse : IResponse
    {
        public List<GateIoInstrumentTicker> InstrumentTickers { get; set; }
    }
}
