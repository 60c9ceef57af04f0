using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.GateIo.Enums;

namespace Quasania.Core.DataProviders.GateIo.Models.Response.Orders
{
    /// <summary>
    /// A futures order: the size is in contracts, positive to buy and negative to sell; the price
    /// is empty for a market order.
    /// </summary>
    public class FutureOrder
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("contract")]
        public string Contract { get; set; }

        [JsonProperty("size")]
        public long Size { get; set; }

        [JsonProperty("price")]
        [JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? Price { get; set; }

        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public FutureOrderStatus Status { get; set; }

        /// <summary>Unix seconds with a fraction.</summary>
        [JsonProperty("create_time")]
        public double CreateTimeSeconds { get; set; }

        [JsonIgnore]
        public DateTime CreateTime => DateTimeOffset.FromUnixTimeMilliseconds((long)(CreateTimeSeconds * 1000)).UtcDateTime;
    }
}
