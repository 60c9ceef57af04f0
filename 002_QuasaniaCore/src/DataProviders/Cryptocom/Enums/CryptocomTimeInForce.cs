using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Cryptocom.Enums
{
    /// <summary>
    /// Time in force of a new order; the EnumMember value is the text the exchange reads.
    /// </summary>
    public enum CryptocomTimeInForce
    {
        [EnumMember(Value = "GOOD_TILL_CANCEL")]
        GoodTillCancel,

        [EnumMember(Value = "IMMEDIATE_OR_CANCEL")]
        ImmediateOrCancel,

        [EnumMember(Value = "FILL_OR_KILL")]
        FillOrKill
    }
}
