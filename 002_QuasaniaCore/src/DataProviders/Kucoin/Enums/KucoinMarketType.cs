using System.ComponentModel;

namespace Quasania.Core.DataProviders.Kucoin.Enums;

/// <summary>
/// Spot is 0, so an unset value reads as Spot. Future and FuturesPerpetual are other names of
/// Futures, the market of the futures API; their description is the client's futures
/// sub-account name.
/// </summary>
public enum KucoinMarketType
{
    [Description("Spot")] Spot,
    [Description("FFWCSX")] FFWCSX,
    [Description("Future")] Futures,
    [Description("Margin")] Margin,
    [Description("Future")] Future = Futures,
    [Description("Future")] FuturesPerpetual = Futures
}
