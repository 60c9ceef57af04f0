using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>
    /// The status of a futures price-triggered order (and of the futures order pushes): open,
    /// finished, or, for a trigger order, inactive or invalid.
    /// </summary>
    public enum FuturePriceTriggeredOrderStatus
    {
        [EnumMember(Value = "open")]
        Open,

        [EnumMember(Value = "finished")]
        Finished,

        [EnumMember(Value = "inactive")]
        Inactive,

        [EnumMember(Value = "invalid")]
        Invalid
    }
}
