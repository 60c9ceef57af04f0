using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response
{
    /// <summary>
    /// One position of the position list; amounts stay strings as sent.
    /// </summary>
    public class Position
    {
        [JsonProperty("instrument_name")]
        public string? InstrumentName { get; set; }

        [JsonProperty("quantity")]
        public string? Quantity { get; set; }

        [JsonProperty("cost")]
        public string? Cost { get; set; }
    }
}
