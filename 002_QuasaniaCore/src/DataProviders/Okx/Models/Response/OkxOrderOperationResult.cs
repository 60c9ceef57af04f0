/*
 * Holds the per-order outcome an order operation reply reports: client, plain and algo order ids,
 * timestamp, tag, request id, and a status code with its message. Every field is a string, and
 * each one uses NullValueHandling.Ignore.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Okx.Converter;

namespace Quasania.Core.DataProviders.Okx.Models.Response;

public class OkxOrderOperationResult
{
    /// <summary>
    /// NullValueHandling.Ignore leaves null properties out when this object is serialized. On
    /// reading, a JSON null is skipped, so the property stays null by default.
    /// </summary>
    [JsonProperty("clOrdId", NullValueHandling = NullValueHandling.Ignore)]
    public string ClientOrderId { get; set; }

    [JsonProperty("algoClOrdId", NullValueHandling = NullValueHandling.Ignore)]
    public string AlgoClientOrderId { get; set; }

    [JsonProperty("ordId", NullValueHandling = NullValueHandling.Ignore)]
    public string OrderId { get; set; }

    [JsonProperty("algoId", NullValueHandling = NullValueHandling.Ignore)]
    public string AlgoOrderId { get; set; }

    [JsonProperty("ts", NullValueHandling = NullValueHandling.Ignore)]
    public string Timestamp { get; set; }

    [JsonProperty("tag", NullValueHandling = NullValueHandling.Ignore)]
    public string Tag { get; set; }

    [JsonProperty("reqId", NullValueHandling = NullValueHandling.Ignore)]
    public string RequestId { get; set; }

    [JsonProperty("sCode", NullValueHandling = NullValueHandling.Ignore)]
    public string StatusCode { get; set; }

    [JsonProperty("sMsg", NullValueHandling = NullValueHandling.Ignore)]
    public string StatusMessage { get; set; }
}
