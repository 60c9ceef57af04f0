/*
 * Maps BitGet's status texts to one enum through EnumMember values, which a serializer that
 * honours them uses to read the text.
 */
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Order and plan-order status. Spot writes "cancelled" and futures "canceled".
    /// </summary>
    public enum BitGetOrderStatus
    {
        [EnumMember(Value = "live")]
        Live,
        [EnumMember(Value = "partially_filled")]
        PartiallyFilled,
        [EnumMember(Value = "filled")]
        Filled,
        [EnumMember(Value = "cancelled")]
        Cancelled,
        /// <summary>
        /// Futures' "canceled" spelling gets its own member, so a check for a cancelled order must
        /// test both this and Cancelled.
        /// </summary>
        [EnumMember(Value = "canceled")]
        FuturesCancelled,
        [EnumMember(Value = "executed")]
        Executed,
        [EnumMember(Value = "fail_execute")]
        FailedToExecute
    }
}
