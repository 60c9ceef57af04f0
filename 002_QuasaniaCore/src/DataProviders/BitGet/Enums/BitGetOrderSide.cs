using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Order side; buy is 0 and sell 1, as the clients cast them. Buy and Sell are the same values.
    /// </summary>
    public enum BitGetOrderSide
    {
        [EnumMember(Value = "buy")]
        buy = 0,
        [EnumMember(Value = "sell")]
        sell = 1,
        [EnumMember(Value = "buy")]
        Buy = buy,
        [EnumMember(Value = "sell")]
        Sell = sell
    }
}
