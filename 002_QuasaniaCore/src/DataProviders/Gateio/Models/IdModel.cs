using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Models
{
    /// <summary>The answer to a new price-triggered order: the id the exchange gave it.</summary>
    public class IdModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }
    }
}
