/*
 * Order types with their wire strings: the stop kinds are limit_stop and market_stop, the OCO
 * kinds oco_limit and oco_stop, and Stop is plain stop.
 */
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Kucoin.Enums
{
    public enum KucoinOrderType
    {
        [EnumMember(Value = "limit")] Limit,
        [EnumMember(Value = "market")] Market,
        [EnumMember(Value = "limit_stop")] StopLimit,
        [EnumMember(Value = "market_stop")] StopMarket,
        [EnumMember(Value = "oco_limit")] LimitOco,
        [EnumMember(Value = "oco_stop")] StopOco,
        [EnumMember(Value = "stop")] Stop
    }
}
