namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Product types: the instType of the stream arguments and the instId "default" that subscribes
    /// every pair.
    /// </summary>
    public static class BitGetProductType
    {
        public const string SPOT = "SPOT";
        public const string USDTFUTURES = "USDT-FUTURES";
        public const string MARGINCROSS = "MARGIN";
        public const string FUTURESDEFAULT = "default";

        /// <summary>
        /// The instId of the cross-margin order channel: every pair.
        /// </summary>
        public const string MARGIN = FUTURESDEFAULT;
    }
}
