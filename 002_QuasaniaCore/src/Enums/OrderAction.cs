using System.ComponentModel;

namespace Quasania.Core.Enums
{
    /// <summary>
    /// Buy is 0 and the default. Cover and short actions are separate members; BUY, SELL and
    /// SELL_SHORT are other names of Buy, Sell and SellShort.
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

        BUY = Buy,
        SELL = Sell,
        SELL_SHORT = SellShort,
        Long = 7,
        Short,
        Investment,
        CloseLong,
        CloseShort
    }
}
