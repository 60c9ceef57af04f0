namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Order side; buy is 0 and sell 1, as the clients cast them.
    /// </summary>
    public enum BitGetOrderSide
    {
        buy = 0,
        sell = 1
    }
}
