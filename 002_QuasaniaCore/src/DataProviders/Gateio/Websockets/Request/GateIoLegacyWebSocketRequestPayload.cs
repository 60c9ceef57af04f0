using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Request
{
    /// <summary>A method-style request: an id, the method and its positional params.</summary>
    public class GateIoLegacyWebSocketRequestPayload
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("params")]
        public List<object> Params { get; set; }
    }
}
