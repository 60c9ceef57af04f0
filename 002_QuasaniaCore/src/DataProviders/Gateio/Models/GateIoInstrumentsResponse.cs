using System.Collections.Generic;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.GateIo.Models
{
    /// <summary>The spot pairs and USDT futures contracts of the exchange.</summary>
    public class GateIoInstrumentsResponse : IResponse
    {
        public List<GateIoInstrument> Instruments { get; set; }
    }
}
