/*
 * Request body for cancelling a futures order by exchange order id, client order id, or both. Null
 * OrderId, ClientOid and MarginCoin are left out of the JSON. Symbol and ProductType have no such
 * setting, so they follow the serializer's default null handling.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.Models.Request;
public class CancelFuturesOrderRequest {
    [JsonProperty("orderId", NullValueHandling = NullValueHandling.Ignore)]
    public string OrderId { get; set; }

    [JsonProperty("clientOid", NullValueHandling = NullValueHandling.Ignore)]
    public string ClientOid { get; set; }

    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("productType")]
    public string ProductType { get; set; }

    [JsonProperty("marginCoin", NullValueHandling = NullValueHandling.Ignore)]
    public string MarginCoin { get; set; }
}
