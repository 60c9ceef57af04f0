/*
 * Holds the JSON body that identifies an order to cancel.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitStamp.Models.Request;

public class BitStampCancelOrderRequest
{
    /// <summary>
    /// A null Id is left out of the JSON.
    /// </summary>
    [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
    public decimal? Id { get; set; }

    [JsonProperty("client_order_id")]
    public string ClientOrderId { get; set; }
}
