using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets;

/// <summary>
/// One trade: time (Unix milliseconds), price, "amount" (the base amount on spot, contracts on
/// swaps) and "quantity" (the base amount of a swap trade). The symbol is set from the channel.
/// </summary>
public class HtxTradeDetail
{
    [JsonIgnore]
    public string Symbol { get; set; }

    [JsonProperty("ts")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime Time { get; set; }

    [JsonProperty("price")]
    public double Price { get; set; }

    [JsonProperty("amount")]
    public double Amount { get; set; }

    [JsonProperty("quantity")]
    public double Quantity { get; set; }
}
