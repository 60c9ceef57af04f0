namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// marginMode of a futures order.
    /// </summary>
    public static class BitGetFuturesMarginModule
    {
        public const string Cross = "crossed";
    }
}
