using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Order type; limit is 0 and market 1, as the clients cast them. Limit and Market are the same
    /// values.
    /// </summary>
    public enum BitGetOrderType
    {
        [EnumMember(Value = "limit")]
        limit = 0,
        [EnumMember(Value = "market")]
        market = 1,
        [EnumMember(Value = "limit")]
        Limit = limit,
        [EnumMember(Value = "market")]
        Market = market
    }
}
