/*
 * Each member's name equals its EnumMember text, so StringEnumConverter, ToString and Enum.Parse
 * all give the same text; OpenOrder.Type depends on this when it converts by name.
 */
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Cryptocom.Enums
{
    /// <summary>
    /// Order type as the exchange names it.
    /// </summary>
    public enum CryptocomOrderType
    {
        [EnumMember(Value = "LIMIT")]
        LIMIT,

        [EnumMember(Value = "MARKET")]
        MARKET,

        [EnumMember(Value = "STOP_LOSS")]
        STOP_LOSS,

        [EnumMember(Value = "STOP_LIMIT")]
        STOP_LIMIT,

        [EnumMember(Value = "TAKE_PROFIT")]
        TAKE_PROFIT,

        [EnumMember(Value = "TAKE_PROFIT_LIMIT")]
        TAKE_PROFIT_LIMIT
    }
}
