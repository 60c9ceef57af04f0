using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// One symbol or contract of the exchange.
/// </summary>
public class InstrumentResponse : IResponse
{
    [JsonProperty("data")]
    public KucoinInstrument Instrument { get; set; }
}
