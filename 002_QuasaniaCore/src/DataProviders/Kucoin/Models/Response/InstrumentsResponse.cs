using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// The exchange's symbol or contract list; each entry is read into a KucoinInstrument.
/// </summary>
public class InstrumentsResponse : IResponse
{
    [JsonProperty("data")]
    public List<KucoinInstrument> Instruments { get; set; }
}
