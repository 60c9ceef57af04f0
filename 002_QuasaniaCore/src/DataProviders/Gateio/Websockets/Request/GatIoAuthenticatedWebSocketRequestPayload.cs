/*
 * Serializes to the v4 websocket's subscribe frame for private channels. It has the fields of the
 * public frame plus an id and an auth object built from AuthenticationPayload.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Request
{
    /// <summary>A subscribe message of a private channel, carrying the key and its signature.</summary>
    public class GatIoAuthenticatedWebSocketRequestPayload
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("time")]
        public long Time { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("event")]
        public string Event { get; set; }

        /// <summary>
        /// When null, the payload key is left out of the JSON, so a channel that needs no params
        /// sends no payload key.
        /// </summary>
        [JsonProperty("payload", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Payload { get; set; }

        [JsonProperty("auth")]
        public AuthenticationPayload Authentication { get; set; }
    }
}
