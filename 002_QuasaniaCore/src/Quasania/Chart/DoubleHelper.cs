using System.Globalization;

namespace Quasania.Chart
{
    /// <summary>
    /// Number helpers for price display.
    /// </summary>
    public static class DoubleHelper
    {
        /// <summary>
        /// Digits after the decimal point of the value as written in shortest form: 0.25 gives 2,
        /// 0.0005 gives 4, 5 gives 0.
        /// </summary>
        public static int GetDecimalCount(double value)
        {
            var text = ((decimal)value).ToString(CultureInfo.InvariantCulture);
            var point = text.IndexOf('.');
            return point < 0 ? 0 : text.Length - point - 1;
        }
    }
}
