using System;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Kucoin.Converter;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    /// <summary>
    /// One trade of the match stream. Spot trades carry their time as "time", futures trades as
    /// "ts", both in nanoseconds.
    /// </summary>
    public class KucoinTradeData
    {
        [JsonProperty("price")]
        public decimal? Price { get; set; }

        [JsonProperty("size")]
        public decimal? Size { get; set; }

        [JsonProperty("time")]
        [JsonConverter(typeof(KucoinNanosecondTimeConverter))]
        public DateTime? Time { get; set; }

        [JsonProperty("ts")]
        [JsonConverter(typeof(KucoinNanosecondTimeConverter))]
        public DateTime? TimeStep { get; set; }
    }
}
