namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// productType of a futures request.
    /// </summary>
    public static class BitGetFuturesProductType
    {
        public const string UsdtFutures = BitGetProductType.USDTFUTURES;
    }
}
