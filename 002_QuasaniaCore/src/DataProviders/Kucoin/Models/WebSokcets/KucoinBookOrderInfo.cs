/*
 * Holds one order book price level, with its price, size and sequence, for both Json.NET and
 * DataContract serialization.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Kucoin.Converter;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    [DataContract]
    [JsonConverter(typeof(KucoinBookOrderInfoConverter))]
    public class KucoinBookOrderInfo
    {
        private double price;
        private double size;
        private long sequence;



        /// <summary>
        /// DataMember orders 1 to 3 fix member positions for DataContract serialization; keep them
        /// unique when adding members.
        /// </summary>
        [JsonProperty(PropertyName = "price")]
        [DataMember(Order = 1)]
        public double Price
        {
            get
            {
                return price;
            }
            set
            {
                price = value;
            }
        }

        [JsonProperty(PropertyName = "size")]
        [DataMember(Order = 2)]
        public double Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }

        [JsonProperty(PropertyName = "sequence")]
        [DataMember(Order = 3)]
        public long Sequence
        {
            get
            {
                return sequence;
            }
            set
            {
                sequence = value;
            }
        }
    }

}
