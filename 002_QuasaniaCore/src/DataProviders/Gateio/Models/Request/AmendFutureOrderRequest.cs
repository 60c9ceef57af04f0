/*
 * Request body for amending a futures order, which Json.NET serializes as an integer size and a
 * string price.
 */
using Quasania.Core.DataProviders.Interfaces;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Models.Request
{
    public class AmendFutureOrderRequest : IRequest
    {
        [JsonProperty("size")]
        public int Size { get; set; }

        [JsonProperty("price")]
        public string Price { get; set; } = null!;
    }
}
