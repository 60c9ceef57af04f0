using Quasania.Model.Const;

namespace Quasania.DB.Converters
{
    /// <summary>
    /// The codes of the spot and future data types, as compared with an instrument's upper-cased Type.
    /// </summary>
    public static class DataTypeConverter
    {
        public const string SpotChar = InstrumentType.SPOT;

        public const string FutureChar = InstrumentType.FUTURE;
    }
}
