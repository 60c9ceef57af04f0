using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Htx.Enums;

/// <summary>
/// HTX order types. A conditional (algo) order reads its "limit" type as StopLimit and its
/// "market" type as MarketIfTouched; the futures order price types are compared by name.
/// </summary>
public enum HtxOrderType
{
    Limit,
    Market,
    Post_Only,
    Opponent,

    [EnumMember(Value = "limit")]
    StopLimit,

    [EnumMember(Value = "market")]
    MarketIfTouched
}
