namespace Quasania.Core.DataProviders.BitStamp.Enums
{
    /// <summary>
    /// The side of an order as the exchange numbers it ("type" of open orders, "order_type" of
    /// order messages): 0 buy, 1 sell.
    /// </summary>
    public enum BitStampOrderType
    {
        Buy = 0,

        Sell = 1
    }
}
