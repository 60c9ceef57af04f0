using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>The status of a spot order: open, closed (filled) or cancelled.</summary>
    public enum SpotOrderStatus
    {
        [EnumMember(Value = "open")]
        Opened,

        [EnumMember(Value = "closed")]
        Closed,

        [EnumMember(Value = "cancelled")]
        Cancelled
    }
}
