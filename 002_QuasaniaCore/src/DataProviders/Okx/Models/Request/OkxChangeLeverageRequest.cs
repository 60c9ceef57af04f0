/*
 * Body for changing an instrument's leverage. The leverage travels as a string, and the margin
 * mode is "isolated" unless it is set.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Okx.Models.Request
{
    public class OkxChangeLeverageRequest
    {
        [JsonProperty("instId")]
        public string InstId { get; set; } = null!;

        [JsonProperty("lever")]
        public string Lever { get; set; } = null!;

        [JsonProperty("mgnMode")]
        public string MarginMode { get; set; } = "isolated";
    }
}
