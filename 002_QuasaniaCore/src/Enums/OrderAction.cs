using System.ComponentModel;

namespace Quasania.Core.Enums
{
    /// <summary>
    /// Buy is 0 and the default. Cover and short actions are separate members.
    /// </summary>
    public enum OrderAction
    {
        [Description("Buy")]
        Buy,

        [Description("BuyToCover")]
        BuyToCover,

        [Description("Sell")]
        Sell,

        [Description("SellShort")]
        SellShort,

        BUY,
        SELL,
        SELL_SHORT,
        Long,
        Short,
        Investment,
        CloseLong,
        CloseShort
    }
}
