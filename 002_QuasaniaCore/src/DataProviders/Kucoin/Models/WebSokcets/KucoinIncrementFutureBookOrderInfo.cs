/*
 * Holds one incremental futures order book change: a price, a type string and a size.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Kucoin.Converter;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    [DataContract]
    [JsonConverter(typeof(KucoinIncrementBookOrderInfoConverter))]
    public class KucoinIncrementFutureBookOrderInfo
    {
        private double price;
        private string type;
        private double size;


        /// <summary>
        /// DataMember orders 1 to 3 set member positions only for DataContract serialization.
        /// </summary>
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

        [DataMember(Order = 2)]
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        [DataMember(Order = 3)]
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
    }
}
