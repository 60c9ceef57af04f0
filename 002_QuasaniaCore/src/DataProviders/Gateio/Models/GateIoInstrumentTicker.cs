using Quasania.Core.DataProviders.GateIo.Enums;

namespace Quasania.Core.DataProviders.GateIo.Models
{
    /// <summary>The last price and 24-hour volume of one spot pair or futures contract.</summary>
    public class GateIoInstrumentTicker
    {
        public string Symbol { get; set; }

        public GateIoMarketType MarketType { get; set; }

        public double LastPrice { get; set; }

        public double Volume { get; set; }
    }
}
