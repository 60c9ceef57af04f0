using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.GateIo.Enums;

namespace Quasania.Core.DataProviders.GateIo.Models
{
    /// <summary>
    /// A Gate spot pair or futures contract as the instrument manager lists it: its symbol, assets,
    /// market, tick size, smallest order size and smallest order value.
    /// </summary>
    public class GateIoInstrument
    {
        public string Symbol { get; set; }

        public string BaseAsset { get; set; }

        public string QuoteAsset { get; set; }

        public GateIoMarketType Type { get; set; }

        public double TickSize { get; set; }

        public double MinLotSize { get; set; }

        public double Notional { get; set; }

        public Filter[] Filters { get; set; }
    }
}
