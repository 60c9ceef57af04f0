/*
 * One trade from a websocket feed. The timestamp is read via EpochTimeConverter, price and size
 * become doubles, and the side and trade id are kept as strings.
 */
using Quasania.Core.DataProviders.Common.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response;

public class TradeResponseItem
{
    [JsonProperty("ts")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime TimeStamp { get; set; }

    [JsonProperty("price")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Price { get; set; }

    [JsonProperty("size")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    /// <summary>
    /// Side is a plain string here, not a BitGetOrderSide enum.
    /// </summary>
    [JsonProperty("side")]
    public string Side { get; set; }

    [JsonProperty("tradeId")]
    public string TradeId { get; set; }
}
