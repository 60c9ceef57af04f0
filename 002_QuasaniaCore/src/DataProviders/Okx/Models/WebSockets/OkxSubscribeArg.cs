namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

using Newtonsoft.Json;

/// <summary>
/// One channel of a subscribe message: public channels name the instrument, private ones the
/// instrument type; the field not set is left out.
/// </summary>
public class OkxSubscribeArg
{
    [JsonProperty("channel")]
    public string? Channel { get; set; }

    [JsonProperty("instId", NullValueHandling = NullValueHandling.Ignore)]
    public string? InstrumentId { get; set; }

    [JsonProperty("instType", NullValueHandling = NullValueHandling.Ignore)]
    public string? InstrumentType { get; set; }
}
