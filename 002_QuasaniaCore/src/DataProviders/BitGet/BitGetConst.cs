/*
 * Names the default USDT symbols and the type strings that the BitGet instrument code uses.
 */
namespace Quasania.Core.DataProviders.BitGet
{
    /// <summary>
    /// The default symbols and the type names of the instrument manager.
    /// </summary>
    public static class BitGetConst
    {
        public const string ALL = "ALL";
        /// <summary>
        /// SPOT and FUTURE take their values from the model's InstrumentType constants, so they
        /// always match the model's type names.
        /// </summary>
        public const string SPOT = Quasania.Model.Const.InstrumentType.SPOT;
        public const string FUTURE = Quasania.Model.Const.InstrumentType.FUTURE;

        public const string BTCUSDT = "BTCUSDT";
        public const string ETHUSDT = "ETHUSDT";
        public const string ADAUSDT = "ADAUSDT";
        public const string BNBUSDT = "BNBUSDT";
        public const string LTCUSDT = "LTCUSDT";
        public const string SOLUSDT = "SOLUSDT";
        public const string SHIBUSDT = "SHIBUSDT";
    }
}
