using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Request;

/// <summary>
/// The body of a conditional (algo) spot order: it becomes a "limit" or "market" order once the
/// price reaches StopPrice. A buy market order is sized by OrderValue, any other by OrderSize.
/// Unset fields are left out.
/// </summary>
public class HtxCreateSpotStopOrderRequest
{
    [JsonProperty("accountId")]
    public long AccountId { get; set; }

    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("clientOrderId")]
    public string ClientOrderId { get; set; }

    [JsonProperty("orderSide")]
    public string OrderSide { get; set; }

    [JsonProperty("orderType")]
    public string OrderType { get; set; }

    [JsonProperty("orderPrice", NullValueHandling = NullValueHandling.Ignore)]
    public decimal? OrderPrice { get; set; }

    [JsonProperty("orderSize", NullValueHandling = NullValueHandling.Ignore)]
    public decimal? OrderSize { get; set; }

    [JsonProperty("orderValue", NullValueHandling = NullValueHandling.Ignore)]
    public decimal? OrderValue { get; set; }

    [JsonProperty("stopPrice")]
    public decimal StopPrice { get; set; }
}
