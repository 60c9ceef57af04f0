using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets;

/// <summary>
/// The data of an "orders#{symbol}" push: the event ("creation", "trigger", "deletion",
/// "cancellation", ...), the order's ids, type ("buy-limit", "sell-stop-limit", ...), size and
/// price, and for a trade its price, volume and time (Unix milliseconds).
/// </summary>
public class HtxSpotOrderUpdate
{
    [JsonProperty("eventType")]
    public string EventType { get; set; }

    [JsonProperty("orderId")]
    public long? OrderId { get; set; }

    [JsonProperty("clientOrderId")]
    public string ClientOrderId { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("orderStatus")]
    public string OrderStatus { get; set; }

    [JsonProperty("orderSize")]
    public double OrderSize { get; set; }

    [JsonProperty("orderPrice")]
    public double OrderPrice { get; set; }

    [JsonProperty("tradePrice")]
    public double? TradePrice { get; set; }

    [JsonProperty("tradeVolume")]
    public double TradeVolume { get; set; }

    [JsonProperty("tradeTime")]
    public long? TradeTime { get; set; }

    [JsonProperty("lastActTime")]
    public long? LastActTime { get; set; }

    [JsonProperty("errMessage")]
    public string ErrMessage { get; set; }
}
