using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitGet.Models.Request
{
    /// <summary>
    /// Base request model for retrieving candlestick (K-line) data.
    /// </summary>
    public class CandleSticksRequest : IRequest
    {
        /// <summary>
        /// Gets or sets the product type.
        /// </summary>
        [DataMember(Order = 1)]
        [JsonIgnore]
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets the trading pair name.
        /// </summary>
        [DataMember(Order = 2)]
        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        /// <summary>
        /// Gets or sets the K-line interval.
        /// </summary>
        [DataMember(Order = 3)]
        [JsonProperty("granularity")]
        public string Granularity { get; set; }

        /// <summary>
        /// Gets or sets the start timestamp (Unix millisecond).
        /// </summary>
        [DataMember(Order = 4)]
        [JsonProperty("startTime")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time (Unix millisecond).
        /// </summary>
        [DataMember(Order = 5)]
        [JsonProperty("endTime")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Gets or sets the size of K-line calls.
        /// </summary>
        [DataMember(Order = 6)]
        [JsonProperty("limit")]
        public int Limit { get; set; }

        /// <summary>
        /// Gets or sets whether to enable testnet.
        /// </summary>
        public bool IsTestMode { get; set; } = false;
    }

    /// <summary>
    /// Request model for retrieving spot candlestick (K-line) data.
    /// </summary>
    public class SpotCandleSticksRequest : CandleSticksRequest
    {
    }

    /// <summary>
    /// Request model for retrieving futures candlestick (K-line) data.
    /// </summary>
    public class FuturesCandleSticksRequest : CandleSticksRequest
    {
        /// <summary>
        /// Gets or Sets the product type.
        /// </summary>
        [DataMember(Order = 7)]
        [JsonProperty("productType")]
        public string ProductType { get; set; }
    }
}
