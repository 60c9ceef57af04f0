using Newtonsoft.Json;
using System;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response
{
    /// <summary>
    /// One spot coin balance. Unlike the futures model, the amounts carry no string converter, so
    /// they rely on Newtonsoft.Json's default handling to produce doubles. UpdateTime goes through
    /// EpochTimeConverter, while Frozen is kept as unparsed text.
    /// </summary>
    public class SpotAssetsResponseItem
    {
        /// <summary>
        /// Name of the currency
        /// </summary>
        [JsonProperty("coin")]
        public string Coin { get; set; }

        /// <summary>
        /// The available amount of currency
        /// </summary>
        [JsonProperty("available")]
        public double Available { get; set; }

        /// <summary>
        /// The frozen amount of currency (Invalid parameter, returned data is always empty)
        /// </summary>
        [JsonProperty("frozen")]
        public string Frozen { get; set; }

        /// <summary>
        /// Currency estimated value（USDT）
        /// </summary>
        [JsonProperty("usdtValue")]
        public double UsdtValue { get; set; }

        /// <summary>
        /// The locked amount of currency
        /// </summary>
        [JsonProperty("locked")]
        public double Locked { get; set; }

        /// <summary>
        /// Available amount of currency for currency exchange
        /// </summary>
        [JsonProperty("limitAvailable")]
        public double LimitAvailable { get; set; }

        /// <summary>
        /// Last update time，Unix millisecond timestamp(1695870173480)
        /// </summary>
        [JsonProperty("uTime")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime UpdateTime { get; set; }
    }
}
