/*
 * Time-in-force values whose wire strings are the same upper-case names: GTC, IOC and FOK.
 */
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Kucoin.Enums
{
    public enum KucoinTimeInForce
    {
        [EnumMember(Value = "GTC")] GTC,
        [EnumMember(Value = "IOC")] IOC,
        [EnumMember(Value = "FOK")] FOK
    }
}
