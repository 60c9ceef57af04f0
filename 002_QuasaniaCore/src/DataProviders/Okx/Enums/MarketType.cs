using System.ComponentModel;

namespace Quasania.Core.DataProviders.Okx.Enums;

/// <summary>
/// Swap is declared first, so default(MarketType) is Swap, not Spot.
/// </summary>
public enum MarketType
{
    [Description("SWAP")] Swap,
    [Description("SPOT")] Spot
}
