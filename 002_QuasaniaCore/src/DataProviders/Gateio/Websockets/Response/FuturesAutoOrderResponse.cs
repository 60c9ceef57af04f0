using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>
    /// A futures price-triggered order of the futures.autoorders channel: the order it places
    /// (initial) and the price that fires it.
    /// </summary>
    public class FuturesAutoOrderResponse
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("initial")]
        public Initial Initial { get; set; }

        [JsonProperty("trigger")]
        public FuturesAutoOrderTrigger Trigger { get; set; }

        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public FuturePriceTriggeredOrderStatus Status { get; set; }

        [JsonProperty("finish_as")]
        public string FinishAs { get; set; }

        [JsonProperty("finish_time")]
        public long FinishTime { get; set; }
    }
}
