using System.Collections.Generic;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response
{
    /// <summary>
    /// The client's instruments, as the connection hands them to its instrument manager.
    /// </summary>
    public class InstrumentsResponse : IResponse
    {
        public List<CryptocomInstrument> Instruments { get; set; } = new List<CryptocomInstrument>();
    }
}
