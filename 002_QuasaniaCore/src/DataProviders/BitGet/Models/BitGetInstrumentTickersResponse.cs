/*
 * Data-contract response wrapping a list of instrument tickers so it can be returned as an
 * IResponse.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitGet.Models;

[DataContract]
public class BitGetInstrumentTickersResponse : IResponse
{
    [DataMember(Order = 1)]
    public List<BitGetInstrumentTicker> InstrumentTickers { get; set; }
}
