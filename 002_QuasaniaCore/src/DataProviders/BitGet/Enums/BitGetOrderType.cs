namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Order type; limit is 0 and market 1, as the clients cast them.
    /// </summary>
    public enum BitGetOrderType
    {
        limit = 0,
        market = 1
    }
}
