/*
 * Serializes to the public subscribe and unsubscribe frame: the authenticated payload's fields
 * without its id and auth.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Request
{
    /// <summary>A public (un)subscribe message of the v4 websocket.</summary>
    public class GateIoWebSocketRequestPayload
    {
        [JsonProperty("time")]
        public long Time { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("event")]
        public string Event { get; set; }

        /// <summary>
        /// When null, the payload key is dropped from the JSON instead of being sent as null.
        /// </summary>
        [JsonProperty("payload", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Payload { get; set; }
    }
}
