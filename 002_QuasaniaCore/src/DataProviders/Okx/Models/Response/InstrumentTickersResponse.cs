using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Okx.Models.Response;

/// <summary>
/// One ticker of the tickers answer: the instrument id and its last traded price.
/// </summary>
public class InstrumentTickersResponse
{
    [JsonProperty("instId")]
    public string InstId { get; set; }

    [JsonProperty("last")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Last { get; set; }
}
