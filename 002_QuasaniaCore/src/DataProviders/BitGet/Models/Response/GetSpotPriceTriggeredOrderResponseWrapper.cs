using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;
/// <summary>
/// One page of spot trigger orders; NextFlag tells whether another page exists, and IdLEssThen is
/// the cursor for requesting it.
/// </summary>
public class GetSpotPriceTriggeredOrderResponseWrapper
{
    /// <summary>
    /// Whether there is a next page with the next -> true, no -> false
    /// </summary>
    [JsonProperty("nextFlag")]
    public bool NextFlag { get; set; }

    /// <summary>
    /// Requested maximum orderId
    /// </summary>
    [JsonProperty("idLessThan")]
    public string IdLEssThen { get; set; }

    /// <summary>
    /// May be empty when no orders match.
    /// </summary>
    [JsonProperty("orderList")]
    public List<GetSpotPriceTriggeredOrderResponseItem> OrderList { get; set; }
}
