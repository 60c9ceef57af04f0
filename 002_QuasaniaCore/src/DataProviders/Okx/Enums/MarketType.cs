using System.ComponentModel;

namespace Quasania.Core.DataProviders.Okx.Enums;

/// <summary>
/// Swap is declared first, so default(MarketType) is Swap, not Spot. SWAP and SPOT are the same
/// values under the exchange's spelling (the upper-cased name is the instType of a request).
/// Futures is what the depth requests and sockets call the swap market; Linear is what
/// GetProviderMarketType returns for linear contracts.
/// </summary>
public enum MarketType
{
    [Description("SWAP")] Swap,
    [Description("SPOT")] Spot,
    SWAP = Swap,
    SPOT = Spot,
    Futures,
    Linear
}
