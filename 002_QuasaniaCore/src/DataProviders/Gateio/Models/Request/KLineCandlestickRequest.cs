using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.GateIo.Models.Request
{
    /// <summary>
    /// KLineCandlestick Request Base
    /// </summary>
    public class KLineCandlestickRequestBase : IRequest
    {
        /// <summary>
        /// Product category (spot, linear, inverse)
        /// </summary>
        [DataMember(Order = 1), JsonIgnore]
        public string Category { get; set; }

        /// <summary>
        /// if kline test mode
        /// </summary>
        public bool IsTestMode { get; set; }

        /// <summary>
        /// KLine interval
        /// Time interval.Supports 10s/1m/5m/15m/30m/1h/1d.
        /// </summary>
        [DataMember(Order = 3), JsonConverter(typeof(StringEnumConverter)), JsonProperty("interval")]
        public KLineInterval Interval { get; set; }

        /// <summary>
        /// Start timestamp
        /// </summary>
        [DataMember(Order = 4), JsonConverter(typeof(EpochSecondsConverter)), JsonProperty("from")]
        public DateTime? Start { get; set; }

        /// <summary>
        /// End timestamp
        /// </summary>
        [DataMember(Order = 5), JsonConverter(typeof(EpochSecondsConverter)), JsonProperty("to")]
        public DateTime? End { get; set; }

        /// <summary>
        /// Limit for data size per page. [1, 1000]. Default: 200
        /// </summary>
        [DataMember(Order = 6), JsonProperty("limit")]
        public int? Limit { get; set; }
    }

    /// <summary>
    /// Spot KLineCandlestick Request
    /// </summary>
    public class SpotKLineCandlestickRequest : KLineCandlestickRequestBase
    {
        /// <summary>
        /// Symbol name
        /// </summary>
        [DataMember(Order = 2), JsonProperty("currency_pair")]
        public string Symbol { get; set; }
    }

    /// <summary>
    /// Future KLineCandlestick Request
    /// </summary>
    public class FutureKLineCandlestickRequest : KLineCandlestickRequestBase
    {
        /// <summary>
        /// Symbol name
        /// </summary>
        [DataMember(Order = 2), JsonProperty("contract")]
        public string Symbol { get; set; }
    }
}
