using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// The tickers the client hands to the connection.
/// </summary>
public class InstrumentTickersResponse : IResponse
{
    public List<InstrumentTicker> InstrumentTickers { get; set; }
}
