/*
 * Gives each order force the text sent to the exchange as its EnumMember value; serializers that
 * honour the attribute write that text, not the number.
 */
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// The force of an order.
    /// </summary>
    public enum BitGetTimeInForce
    {
        [EnumMember(Value = "gtc")]
        Normal,
        [EnumMember(Value = "post_only")]
        PostOnly,
        [EnumMember(Value = "fok")]
        FillOrKill,
        [EnumMember(Value = "ioc")]
        ImmediateOrCancel
    }
}
