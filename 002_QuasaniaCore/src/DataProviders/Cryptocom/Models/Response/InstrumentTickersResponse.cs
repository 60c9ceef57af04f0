using System.Collections.Generic;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response
{
    /// <summary>
    /// Last price and volume per symbol, as the connection hands them to its instrument manager.
    /// </summary>
    public class InstrumentTickersResponse : IResponse
    {
        public List<InstrumentTicker> InstrumentTickers { get; set; } = new List<InstrumentTicker>();
    }
}
