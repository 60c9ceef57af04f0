/*
 * Subscription message whose Id is a Guid, which Newtonsoft writes as a hyphenated string; Type,
 * Topic and Response use lowercase keys.
 */
using System;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Websockets.Request
{
    public class SubscribeOrderRequest
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("topic")]
        public string Topic { get; set; }

        [JsonProperty("response")]
        public bool Response { get; set; }
    }
}
