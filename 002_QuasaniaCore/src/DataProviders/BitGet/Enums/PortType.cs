namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// The instType a depth socket subscribes for a spot or a futures book.
    /// </summary>
    public static class PortType
    {
        public const string SpotDepth = BitGetProductType.SPOT;
        public const string FuturesDepth = BitGetProductType.USDTFUTURES;
    }
}
