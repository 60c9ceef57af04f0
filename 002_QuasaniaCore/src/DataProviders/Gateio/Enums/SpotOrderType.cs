using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>The type of a spot order as Gate writes it.</summary>
    public enum SpotOrderType
    {
        [EnumMember(Value = "limit")]
        Limit,

        [EnumMember(Value = "market")]
        Market
    }
}
