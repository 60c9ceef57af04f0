/*
 * Order statuses with lowercase wire strings; Open is 0, so an unset status reads as open.
 */
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Kucoin.Enums
{
    public enum OrderStatus
    {
        [EnumMember(Value = "open")] Open,
        [EnumMember(Value = "done")] Done,
        [EnumMember(Value = "triggered")] Triggered,
        [EnumMember(Value = "match")] Match,
        [EnumMember(Value = "new")] New
    }
}
