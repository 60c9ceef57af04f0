/*
 * A Websocket.Client WebsocketClient that also carries a Guid Id, serialized as connectId, so each
 * socket can be told apart by its identifier.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Net.WebSockets;
using Quasania.Core.Helpers;
using Websocket.Client;

namespace Quasania.Core.DataProviders.Kucoin.WebSockets
{
    public class KucoinWebSocket : WebsocketClient
    {
        private Guid id;

        /// <summary>
        /// client guid id
        /// </summary>
        [JsonProperty("connectId", NullValueHandling = NullValueHandling.Ignore)]
        public Guid Id
        {
            get => id;
            set => id = value;
        }

        public KucoinWebSocket(Uri uri, Guid id, Func<ClientWebSocket> factory)
               : base(uri, factory, null)
        {
            Id = id;
        }
    }
}
