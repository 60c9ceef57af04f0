/*
 * Holds the asks and bids sides of an order book as lists of KucoinBookOrderInfo levels, each read
 * through that type's converter.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Kucoin.Converter;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    [DataContract]
    public class KucoinOrderBookInfo
    {


        /// <summary>
        /// Both lists stay null until they are set or filled from JSON, so check them before
        /// enumerating.
        /// </summary>
        private List<KucoinBookOrderInfo> asks;
        private List<KucoinBookOrderInfo> bids;


        /// <summary>
        /// Content
        /// </summary>
        [JsonProperty("asks")]
        public List<KucoinBookOrderInfo> Asks
        {
            get => asks;
            set => asks = value;
        }

        /// <summary>
        /// Content
        /// </summary>
        [JsonProperty("bids")]
        public List<KucoinBookOrderInfo> Bids
        {
            get => bids;
            set => bids = value;
        }
    }

}
