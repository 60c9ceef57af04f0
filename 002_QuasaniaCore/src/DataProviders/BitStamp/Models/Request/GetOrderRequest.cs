/*
 * JSON body for fetching one order by its id or its client order id.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitStamp.Models.Request;

public class GetOrderRequest
{
    [JsonProperty("id")]
    public string Id { get; set; }

    /// <summary>
    /// A null ClientId is left out of the JSON.
    /// </summary>
    [JsonProperty("client_order_id", NullValueHandling = NullValueHandling.Ignore)]
    public string ClientId { get; set; }

    [JsonProperty("omit_transactions")]
    public bool OmitTransactions { get; set; }
}
