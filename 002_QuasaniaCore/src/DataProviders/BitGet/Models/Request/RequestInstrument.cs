using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.BitGet.Models.Request
{
    /// <summary>
    /// Asks for the instruments of one market, as the leverage lookup names them.
    /// </summary>
    public class RequestInstrument : IRequest
    {
        public string MarketType { get; set; }

        public Instrument Instrument { get; set; }
    }
}
