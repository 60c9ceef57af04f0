namespace Quasania.Core.DataProviders.Cryptocom.Models.Shared
{
    /// <summary>
    /// An order of the order history; the exchange reports the same fields as for open orders.
    /// </summary>
    public class HistoricalOrder : OpenOrder
    {
    }
}
