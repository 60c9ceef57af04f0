using System.ComponentModel;

namespace Quasania.Core.DataProviders.Kucoin.Enums;

/// <summary>
/// Spot is 0, so an unset value reads as Spot.
/// </summary>
public enum KucoinMarketType
{
    [Description("Spot")] Spot,
    [Description("FFWCSX")] FFWCSX
}
