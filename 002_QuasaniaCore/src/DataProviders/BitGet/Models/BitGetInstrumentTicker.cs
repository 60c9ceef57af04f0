/*
 * Plain ticker record for one BitGet symbol: last price, volume and the market type it belongs to.
 */
using Quasania.Core.DataProviders.BitGet.Enums;

namespace Quasania.Core.DataProviders.BitGet.Models;

public class BitGetInstrumentTicker
{
    public string Symbol { get; set; }
    public double LastPrice { get; set; }
    public double Volume { get; set; }
    public BitGetMarketType MarketType { get; set; }
}
