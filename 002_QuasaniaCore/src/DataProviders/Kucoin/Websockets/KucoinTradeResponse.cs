/*
 * Wraps a trade pushed on a Kucoin websocket stream: topic, type and subject strings plus the
 * trade data, mapped from the JSON names topic, data, type and subject.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;

namespace Quasania.Core.DataProviders.Kucoin.WebSockets
{
    [DataContract]
    public class KucoinTradeResponse : IWebSocketResponse
    {
        /// <summary>
        /// The stream name
        /// </summary>
        [JsonProperty(PropertyName = "topic")]
        public string Topic
        {
            get; set;
        }

        /// <summary>
        /// The object returned by the streams
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public KucoinTradeData Trade
        {
            get; set;
        }

        /// <summary>
        /// The subscription type
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type
        {
            get; set;
        }

        /// <summary>
        /// Subject
        /// </summary>
        [JsonProperty(PropertyName = "subject")]
        public string Subject
        {
            get; set;
        }

        /// <summary>
        /// Copies only Trade from the general socket response, so Topic, Type and Subject stay
        /// null; a null socketResponse throws NullReferenceException.
        /// </summary>
        public KucoinTradeResponse(KucoinWebSocketResponse socketResponse)
        {
            Trade = socketResponse.Trade;
        }
    }
}
