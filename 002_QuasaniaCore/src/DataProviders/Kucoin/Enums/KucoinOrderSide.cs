/*
 * Order sides bound by EnumMember to the lowercase wire strings buy and sell.
 */
using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Kucoin.Enums
{
    public enum KucoinOrderSide
    {
        [EnumMember(Value = "buy")] Buy,
        [EnumMember(Value = "sell")] Sell
    }
}
