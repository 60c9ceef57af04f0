/*
 * Single raw result string returned when cancelling spot trigger orders.
 */
namespace Quasania.Core.DataProviders.BitGet.Models.Response
{
    using Newtonsoft.Json;

    public class CancelSpotPriceTriggeredOrderResponse
    {
        [JsonProperty("result")]
        public string Result { get; set; }
    }
}
