using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Request;

/// <summary>
/// The body of a new order: a spot order ("account-id", "type" such as "buy-limit", "amount") or
/// a USDT-margined cross order ("contract_code", "volume" in contracts, "direction", "offset",
/// "order_price_type"; a trigger order adds "trigger_type" and "trigger_price" and sends its
/// price as "order_price"). Unset fields are left out.
/// </summary>
public class HtxCreateOrderRequest
{
    [JsonProperty("account-id", NullValueHandling = NullValueHandling.Ignore)]
    public string AccountId { get; set; }

    [JsonProperty("symbol", NullValueHandling = NullValueHandling.Ignore)]
    public string Symbol { get; set; }

    [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
    public string Type { get; set; }

    [JsonProperty("amount", NullValueHandling = NullValueHandling.Ignore)]
    public decimal? Amount { get; set; }

    [JsonProperty("client-order-id", NullValueHandling = NullValueHandling.Ignore)]
    public string ClientOrderId { get; set; }

    [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
    public decimal? Price { get; set; }

    [JsonProperty("contract_code", NullValueHandling = NullValueHandling.Ignore)]
    public string ContractCode { get; set; }

    [JsonProperty("client_order_id", NullValueHandling = NullValueHandling.Ignore)]
    public long? FutureClientOrderId { get; set; }

    [JsonProperty("volume", NullValueHandling = NullValueHandling.Ignore)]
    public long? Volume { get; set; }

    [JsonProperty("direction", NullValueHandling = NullValueHandling.Ignore)]
    public string Direction { get; set; }

    [JsonProperty("offset", NullValueHandling = NullValueHandling.Ignore)]
    public string Offset { get; set; }

    [JsonProperty("lever_rate", NullValueHandling = NullValueHandling.Ignore)]
    public int? LeverRate { get; set; }

    [JsonProperty("order_price_type", NullValueHandling = NullValueHandling.Ignore)]
    public string OrderPriceType { get; set; }

    [JsonProperty("trigger_type", NullValueHandling = NullValueHandling.Ignore)]
    public string TriggerType { get; set; }

    [JsonProperty("trigger_price", NullValueHandling = NullValueHandling.Ignore)]
    public decimal? TriggerPrice { get; set; }

    [JsonProperty("order_price", NullValueHandling = NullValueHandling.Ignore)]
    public decimal? OrderPrice { get; set; }
}
