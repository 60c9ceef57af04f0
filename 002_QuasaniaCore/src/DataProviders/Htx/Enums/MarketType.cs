namespace Quasania.Core.DataProviders.Htx.Enums;

/// <summary>
/// The HTX markets the client trades: spot, the USDT-margined swaps (futures) and cross margin.
/// </summary>
public enum MarketType
{
    Spot,
    Future,
    Margin
}
