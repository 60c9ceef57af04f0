using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Cryptocom.Enums
{
    /// <summary>
    /// Order status as the exchange reports it; the EnumMember value is the text it sends.
    /// </summary>
    public enum OrderStatus
    {
        [EnumMember(Value = "NEW")]
        New,

        [EnumMember(Value = "PENDING")]
        Pending,

        [EnumMember(Value = "ACTIVE")]
        Active,

        [EnumMember(Value = "PENDING_REPLACE")]
        PendingReplace,

        [EnumMember(Value = "FILLED")]
        Filled,

        [EnumMember(Value = "CANCELED")]
        Cancelled,

        [EnumMember(Value = "REJECTED")]
        Rejected,

        [EnumMember(Value = "EXPIRED")]
        Expired
    }
}
