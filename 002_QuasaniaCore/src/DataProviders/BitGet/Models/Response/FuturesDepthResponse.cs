using System;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.Models.Response
{
    /// <summary>
    /// Represents the response structure for BitGet's futures depth data.
    /// </summary>
    /// <remarks>This class maps BitGet's depth API response to a C#-friendly structure. The JSON array formats:
    /// - asks format: [price,quantity]
    /// - bids format: [price,quantity]
    /// - ts: timestamp
    /// - scale: price scale
    /// - precision: price precision
    /// - isMaxPrecision: whether max precision is used
    /// </remarks>
    public class FuturesDepthResponse
    {
        /// <summary>
        /// Array of ask orders with [price,quantity] format.
        /// </summary>
        [JsonProperty("asks")]
        public double[][]? Asks { get; set; }

        /// <summary>
        /// Array of bid orders with [price,quantity] format.
        /// </summary>
        [JsonProperty("bids")]
        public double[][]? Bids { get; set; }

        /// <summary>
        /// Timestamp of the depth data.
        /// </summary>
        [JsonProperty("ts")]
        public string? TimeStamp { get; set; }

        /// <summary>
        /// Price scale of the instrument.
        /// </summary>
        [JsonProperty("scale")]
        public string? Scale { get; set; }

        /// <summary>
        /// Price precision of the instrument.
        /// </summary>
        [JsonProperty("precision")]
        public string? Precision { get; set; }

        /// <summary>
        /// Indicates if maximum precision is being used.
        /// </summary>
        [JsonProperty("isMaxPrecision")]
        public string? IsMaxPrecision { get; set; }
    }

}
