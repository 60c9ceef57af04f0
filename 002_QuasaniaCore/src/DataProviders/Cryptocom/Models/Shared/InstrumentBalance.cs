using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Shared
{
    /// <summary>
    /// One currency's line in a balance message; the quantity stays a string as sent.
    /// </summary>
    public class InstrumentBalance
    {
        [JsonProperty("instrument_name")]
        public string? InstrumentName { get; set; }

        [JsonProperty("quantity")]
        public string? Quantity { get; set; }
    }
}
