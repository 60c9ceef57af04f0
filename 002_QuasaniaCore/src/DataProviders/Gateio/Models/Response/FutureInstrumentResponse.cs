using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.GateIo.Models.Response
{
    /// <summary>A futures contract of the contract list.</summary>
    public class FutureInstrumentResponse
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>The price step, as text ("0.1").</summary>
        [JsonProperty("order_price_round")]
        public string OrderPriceRound { get; set; }

        /// <summary>The smallest order, in contracts.</summary>
        [JsonProperty("order_size_min")]
        public double OrderSizeMin { get; set; }

        [JsonProperty("leverage_max")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double LeverageMax { get; set; }
    }
}
