namespace Quasania.Core.Market
{
    /// <summary>
    /// What an order's quantity counts: contracts, shares, or an amount in the base or quote
    /// currency.
    /// </summary>
    public enum QntType
    {
        Contract,
        BaseCurrency,
        QuoteCurrency,
        Shares,
        Quantity,
        Base,
        BaseAsset,
        Euro
    }
}
