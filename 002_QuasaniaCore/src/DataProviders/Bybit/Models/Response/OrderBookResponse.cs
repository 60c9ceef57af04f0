/*
 * Holds an order book snapshot: an update id plus bid and ask lists, each list read and written
 * through TraderPriceConverter rather than Newtonsoft's default list handling.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Bybit.Converter;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Bybit.Models.Response
{
    [DataContract]
    public class OrderBookResponse : IResponse
    {
        private long lastUpdateId;
        private List<TradeResponse> bids;
        private List<TradeResponse> asks;

        /// <summary>
        /// With no Name set, the key is the property name; Newtonsoft matches keys
        /// case-insensitively by default when reading.
        /// </summary>
        [DataMember(Order = 1)]
        public long LastUpdateId { get => lastUpdateId; set => lastUpdateId = value; }

        [DataMember(Order = 2)]
        [JsonConverter(typeof(TraderPriceConverter))]
        public List<TradeResponse> Bids { get => bids; set => bids = value; }

        [DataMember(Order = 3)]
        [JsonConverter(typeof(TraderPriceConverter))]
        public List<TradeResponse> Asks { get => asks; set => asks = value; }
    }
}
