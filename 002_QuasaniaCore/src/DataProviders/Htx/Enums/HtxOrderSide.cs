namespace Quasania.Core.DataProviders.Htx.Enums;

/// <summary>
/// The side of a conditional order ("buy" or "sell").
/// </summary>
public enum HtxOrderSide
{
    Buy,
    Sell
}
