using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.BitStamp.Enums;

using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.BitStamp.Models.Request;

/// <summary>
/// Only fields with a JsonProperty go into the JSON body; Category, Symbol and MarketSymbol carry
/// DataMember order only and are skipped by JsonIgnore.
/// </summary>
public class BitStampCandleStickRequest : IRequest
{
    [DataMember(Order = 1), JsonIgnore]
    public string Category { get; set; }

    /// <summary>
    /// Symbol name, like XBTUSD, uppercase only
    /// </summary>
    [DataMember(Order = 2), JsonIgnore]
    public string Symbol { get; set; }

    /// <summary>
    /// Kline interval
    /// <para>s</para>
    /// </summary>
    [DataMember(Order = 3), JsonProperty("step"), JsonConverter(typeof(StringEnumConverter))]
    public BitStampKLineInterval Granularity { get; set; }

    /// <summary>
    /// The start timestamp (s)
    /// </summary>
    [DataMember(Order = 4), JsonProperty("start"), JsonConverter(typeof(EpochSecondsConverter))]
    public DateTime? StartTime { get; set; }

    /// <summary>
    /// The end timestamp (s)
    /// </summary>
    [DataMember(Order = 5), JsonProperty("end"), JsonConverter(typeof(EpochSecondsConverter))]
    public DateTime? EndTime { get; set; }

    /// <summary>
    /// Limit for data size, max size is 200.  Default as showing all
    /// </summary>
    [DataMember(Order = 6), JsonProperty("limit")]
    public int Limit { get; set; }

    /// <summary>
    /// Kept out of the JSON like Symbol; the DataMember order applies only to serialization that
    /// reads these attributes.
    /// </summary>
    [DataMember(Order = 7), JsonIgnore]
    public string MarketSymbol { get; set; }

    /// <summary>
    /// Local switch only, never sent to the exchange.
    /// </summary>
    [JsonIgnore]
    public bool IsTestMode { get; set; } = false;
}
