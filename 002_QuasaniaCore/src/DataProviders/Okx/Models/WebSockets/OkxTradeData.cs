namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

/// <summary>
/// One trade of the trades channel: its time (UTC), price and size.
/// </summary>
public class OkxTradeData
{
    [JsonProperty("ts")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime Time { get; set; }

    [JsonProperty("px")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Price { get; set; }

    [JsonProperty("sz")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }
}
