namespace Quasania.Core.DataProviders.Common.OrderBooks
{
    /// <summary>
    /// The side of a book level; the Row names are the FIX-style names some feeds use for the
    /// same sides.
    /// </summary>
    public enum MarketDataType
    {
        Bid,
        Ask,
        MarketDataBidRow,
        MarketDataOfferRow
    }
}
