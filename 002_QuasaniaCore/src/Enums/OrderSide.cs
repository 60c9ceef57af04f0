namespace Quasania.Core.Enums
{
    /// <summary>
    /// The side of an order on the exchange.
    /// </summary>
    public enum OrderSide
    {
        Buy,
        Sell
    }
}
