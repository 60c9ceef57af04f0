/*
 * Gives each status of a spot price-triggered order the exact string Gate sends.
 */
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>The status of a spot price-triggered order.</summary>
    public enum SpotPriceTriggeredOrderStatus
    {
        [EnumMember(Value = "open")]
        Opened,

        /// <summary>
        /// Gate writes "finish" here, not the "finished" of the futures statuses.
        /// </summary>
        [EnumMember(Value = "finish")]
        Finish,

        [EnumMember(Value = "cancelled")]
        Canceled,

        [EnumMember(Value = "failed")]
        Failed,

        [EnumMember(Value = "expired")]
        Expired
    }
}
