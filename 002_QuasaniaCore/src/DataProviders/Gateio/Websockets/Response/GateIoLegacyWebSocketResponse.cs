using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>
    /// A message of the older method-style websocket: the method ("depth.update", ...), its
    /// positional params or its result, and the socket it came from.
    /// </summary>
    public class GateIoLegacyWebSocketResponse<T> : IWebSocketResponse
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("params")]
        public List<object> Params { get; set; }

        [JsonProperty("result")]
        public T Result { get; set; }

        /// <summary>The socket the message came from; set by the socket client, not sent.</summary>
        [JsonIgnore]
        public Guid WebSocketId { get; set; }
    }
}
