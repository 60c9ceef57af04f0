using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>
    /// The finish_as of a spot order: still open, filled, cancelled, cancelled as the unfilled
    /// rest of an immediate-or-cancel order, or cancelled by self-trade prevention.
    /// </summary>
    public enum FinishAsSpot
    {
        [EnumMember(Value = "open")]
        Open,

        [EnumMember(Value = "filled")]
        Filled,

        [EnumMember(Value = "cancelled")]
        Cancelled,

        [EnumMember(Value = "ioc")]
        Ioc,

        [EnumMember(Value = "stp")]
        Stp
    }
}
