using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Kucoin.Enums;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// A spot order of an order list. Size and funds arrive as text and are read as numbers; the
/// prices stay text.
/// </summary>
public class OrderSpot
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("type")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinOrderType Type { get; set; }

    [JsonProperty("side")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinOrderSide Side { get; set; }

    [JsonProperty("price")]
    public string Price { get; set; }

    [JsonProperty("stopPrice")]
    public string StopPrice { get; set; }

    [JsonProperty("size")]
    public double Size { get; set; }

    [JsonProperty("funds")]
    public double Funds { get; set; }

    [JsonProperty("clientOid")]
    public string ClientOrderId { get; set; }

    [JsonProperty("tradeType")]
    public string TradeType { get; set; }

    /// <summary>
    /// Milliseconds since the Unix epoch.
    /// </summary>
    [JsonProperty("createdAt")]
    public long CreatedAt { get; set; }

    [JsonProperty("status")]
    public string Status { get; set; }

    [JsonProperty("cancelExist")]
    public bool CancelExist { get; set; }
}
