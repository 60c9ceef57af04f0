using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Okx.Converter;
using Quasania.Core.DataProviders.Okx.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Okx.Models.Request
{
    /// <summary>
    /// Query parameters for candle history. After and Before are sent in Unix milliseconds, as the
    /// exchange reads them. Limit left null lets the exchange apply its own default.
    /// </summary>
    public class CandleSticksRequest : IRequest
    {
        /// <summary>
        /// Instrument ID
        /// </summary>
        [JsonProperty("instId")]
        public string InstId { get; set; } = null!;

        /// <summary>
        /// Bar size
        /// </summary>
        [JsonProperty("bar")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public KlineInterval Bar { get; set; }

        /// <summary>
        /// Pagination of data to return records earlier than the requested ts. 
        /// </summary>
        [JsonProperty("after")]
        [JsonConverter(typeof(UnixTimeMilisecondsConverter))]
        public DateTime? After { get; set; }

        /// <summary>
        /// Pagination of data to return records newer than the requested ts.
        /// </summary>
        [JsonProperty("before")]
        [JsonConverter(typeof(UnixTimeMilisecondsConverter))]
        public DateTime? Before { get; set; }

        /// <summary>
        /// Number of results per request. The maximum is 100. The default is 100.
        /// </summary>
        [JsonProperty("limit")]
        public int? Limit { get; set; }

        /// <summary>
        /// Excluded from data-contract serialization so it is never sent as a query parameter.
        /// </summary>
        [IgnoreDataMember]
        public bool IsTestMode { get; set; } = false;
    }

}
