/*
 * Generic envelope for order book push messages. The topic, type and subject are read as strings.
 * The data payload is deserialised into whatever type the caller passes as T, and sn is turned
 * into a DateTime by EpochTimeConverter.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Kucoin.Converter;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    public class KucoinOrderBookResponse<T>: IWebSocketResponse
    {  
        [DataMember(Order = 1)]
        [JsonProperty("topic")]
        public string Topic { get; set; }

        [DataMember(Order = 2)]
        [JsonProperty("type")]
        public string Type { get; set; }

        [DataMember(Order = 3)]
        [JsonProperty("subject")]
        public string Subject { get; set; }

        [DataMember(Order = 5)]
        [JsonProperty("data")]
        public  T Orders { get; set; }

        /// <summary>
        /// The DataMember order puts Sequence fourth, ahead of Orders, even though it is declared
        /// after it.
        /// </summary>
        [DataMember(Order = 4)]
        [JsonProperty("sn")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public new DateTime Sequence { get; set; }

        /// <summary>
        /// Category, Symbol and Multiplier have no JsonProperty, so they are filled only from keys
        /// with the same name. Otherwise they keep their defaults, with 0 for Multiplier, unless
        /// code sets them.
        /// </summary>
        public KucoinMarketType Category { get; set; }
        public string Symbol { get; set; }
        public double Multiplier { get; set; }
    }
}
