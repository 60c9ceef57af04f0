using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>The status of a futures order, also the status filter of the order list.</summary>
    public enum FutureOrderStatus
    {
        [EnumMember(Value = "open")]
        Open,

        [EnumMember(Value = "finished")]
        Finished
    }
}
