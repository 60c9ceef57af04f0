/*
 * Carries one futures order as Newtonsoft.Json reads it. Type and side are parsed by name into the
 * exchange's enums, the prices keep their text, and the size is read as a decimal count of
 * contracts.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Kucoin.Enums;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// A futures order; Size counts contracts.
/// </summary>
public class OrderFuture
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

    /// <summary>
    /// Size is read as a decimal, not as text like the prices. Newtonsoft.Json accepts it either as
    /// a JSON number or as a numeric string.
    /// </summary>
    [JsonProperty("size")]
    public decimal Size { get; set; }

    [JsonProperty("clientOid")]
    public string ClientOrderId { get; set; }

    /// <summary>
    /// Milliseconds since the Unix epoch.
    /// </summary>
    [JsonProperty("createdAt")]
    public long CreatedAt { get; set; }

    [JsonProperty("status")]
    public string Status { get; set; }

    [JsonProperty("isActive")]
    public bool IsActive { get; set; }

    [JsonProperty("cancelExist")]
    public bool CancelExist { get; set; }
}
