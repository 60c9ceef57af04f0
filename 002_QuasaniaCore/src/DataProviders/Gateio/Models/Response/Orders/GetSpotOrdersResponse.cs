/*
 * Deserializes a spot orders reply for one currency pair: the pair name, a list of SpotOrder
 * entries and a total count.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Models.Response.Orders
{

    public class GetSpotOrdersResponse
    {
        [JsonProperty("currency_pair")]
        public string CurrencyPair { get; set; } = default!;

        [JsonProperty("orders")]
        public List<SpotOrder> Orders { get; set; } = default!;

        [JsonProperty("total")]
        public int Total { get; set; }
    }
}
