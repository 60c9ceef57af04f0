using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>The price at which a futures price-triggered order fires.</summary>
    public class FuturesAutoOrderTrigger
    {
        [JsonProperty("price")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Price { get; set; }
    }
}
