using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response
{
    /// <summary>
    /// Envelope for every pushed message; Data holds zero or more items of T.
    /// </summary>
    public class BitGetResponse<T> : IWebSocketResponse
        where T : class
    {
        // The action to be performed by the message (used with the data push)
        // "snapshot" - initial data, "update" - incremental data
        [JsonProperty("action")]
        public string Action { get; set; }

        /// <summary>
        /// Echoes the subscription, so a message can be routed back to its channel and instrument.
        /// </summary>
        [JsonProperty("arg")]
        public BitGetWebsocketResponseArguments Arguments { get; set; }

        [JsonProperty("data")]
        public List<T> Data { get; set; }
    }
}
