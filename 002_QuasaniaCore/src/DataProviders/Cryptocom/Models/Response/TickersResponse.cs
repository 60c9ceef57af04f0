using System.Collections.Generic;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response
{
    /// <summary>
    /// The result of the ticker request: one entry per instrument.
    /// </summary>
    public class TickersResponse : IResponse
    {
        [JsonProperty("data")]
        public List<Instrument> Tickers { get; set; } = new List<Instrument>();
    }
}
