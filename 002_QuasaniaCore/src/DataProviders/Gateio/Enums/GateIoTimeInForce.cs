using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>Gate's time in force: good till cancelled, immediate or cancel, fill or kill.</summary>
    public enum GateIoTimeInForce
    {
        [EnumMember(Value = "gtc")]
        GTC,

        [EnumMember(Value = "ioc")]
        IOC,

        [EnumMember(Value = "fok")]
        FOK
    }
}
