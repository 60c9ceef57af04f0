namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Product types: the instType of the stream arguments, the instId "default" that subscribes
    /// every pair, and the type the terminal stores the exchange's swap instruments under.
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

        public const string Swap = "SWAP";
        public const string umcbl = "umcbl";
    }
}
