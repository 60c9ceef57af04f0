using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Quasania.Core.DataProviders.Htx.Enums;

/// <summary>
/// The candle periods of HTX, written as the exchange's period text ("1min", "4hour", ...).
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum KlineInterval
{
    [EnumMember(Value = "1min")]
    Min1,

    [EnumMember(Value = "5min")]
    Min5,

    [EnumMember(Value = "60min")]
    Hour1,

    [EnumMember(Value = "4hour")]
    Hour4,

    [EnumMember(Value = "1day")]
    Day1,

    [EnumMember(Value = "1week")]
    W1
}
