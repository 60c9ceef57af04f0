namespace Quasania.Core.DataProviders.Bybit.Enums
{
    /// <summary>
    /// The market category of a request. dxFeed's depth request carries it and reads it nowhere;
    /// no code in the tree names a value.
    /// </summary>
    public enum MarketType
    {
    }
}
