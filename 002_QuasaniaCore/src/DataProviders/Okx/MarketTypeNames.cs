namespace Quasania.Core.DataProviders.Okx;

/// <summary>
/// Market type names as GetProviderMarketType reads them (upper case).
/// </summary>
public static class MarketTypeNames
{
    public const string Linear = "LINEAR";

    public const string Spot = "SPOT";
}
