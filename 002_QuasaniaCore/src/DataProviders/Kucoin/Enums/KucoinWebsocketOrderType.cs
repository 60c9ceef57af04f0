/*
 * Event types of websocket order messages, each bound by EnumMember to a lowercase wire string.
 * Canceled and Cancel are separate members with the strings canceled and cancel, so both spellings
 * parse.
 */
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Kucoin.Enums
{
    public enum KucoinWebsocketOrderType
    {
        [EnumMember(Value = "open")] Open,
        [EnumMember(Value = "update")] Update,
        [EnumMember(Value = "filled")] Filled,
        [EnumMember(Value = "match")] Match,
        [EnumMember(Value = "canceled")] Canceled,
        [EnumMember(Value = "received")] Received,
        [EnumMember(Value = "triggered")] Triggered,
        [EnumMember(Value = "cancel")] Cancel,
        [EnumMember(Value = "trade")] Trade,
        [EnumMember(Value = "change")] Change
    }
}
