/*
 * Formats values for display and parses compact dot-separated date strings into UTC DateTime.
 * Format sends the "#" format to FormatWithSpaces and other IFormattable values to their own
 * ToString. ParseDate picks an exact pattern by segment count; with a fourth segment it reads the
 * time as local to an IANA zone.
 */
namespace Quasania.Core.Helpers;

using System;
using System.Buffers.Text;
using System.Globalization;
using System.Linq;

using TimeZoneConverter;

public static class StringHelper
{
    public static string Format(object value, string format, IFormatProvider formatProvider = null)
    {
        if (value == null)
        {
            return string.Empty;
        }

        if (format == "#")
        {
            // The cast needs a boxed double; any other type, such as an int, throws
            // InvalidCastException.
            return FormatWithSpaces((double)value, 2); // используем пробелы
        }

        if (value is IFormattable formattableValue)
        {
            return formattableValue.ToString(format, formatProvider);
        }

        // Objects that are not IFormattable give an empty string, not ToString().
        return string.Empty;
    }

    public static string FormatWithSpaces(double number, int decimals = 2)
    {
        bool isNegative = number < 0; // отслеживаем знак
        double absValue = Math.Abs(number); // берем модуль числа

        // Создаем нестандартный провайдер форматирования
        CultureInfo customFormat = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        customFormat.NumberFormat.NumberGroupSeparator = " ";
        customFormat.NumberFormat.NumberDecimalSeparator = ",";

        // Форматируем модуль числа
        string numberFormat = decimals != 0 ? $"N{decimals}" : "N0";
        // The absolute value is formatted and "-" is prefixed afterwards, so the current culture's
        // negative pattern is ignored. With three-digit groups, -1234.5 gives "-1 234,50".
        string result = absValue.ToString(numberFormat, customFormat).TrimStart();

        // Возвращаем знак обратно
        return isNegative ? "-" + result : result;
    }


    public static DateTime ParseDate(string dateTimeStr)
    {
        // Because of RemoveEmptyEntries, "yyyyMMdd..HHmmss" still yields two segments.
        var str = dateTimeStr.Trim();
        // Dots separate date, time, milliseconds and zone: "yyyyMMdd", "yyyyMMdd.HHmmss",
        // "yyyyMMdd.HHmmss.fff" (all UTC) or "yyyyMMdd.HHmmss.fff.<IANA zone>" (local to the zone).
        var parts = str.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

        if (parts.Length == 1)
        {
            // Только дата
            return DateTime.SpecifyKind(DateTime.ParseExact(parts[0], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None), DateTimeKind.Utc);
        }

        if (parts.Length == 2)
        {
            // Дата и время
            return DateTime.SpecifyKind(DateTime.ParseExact(parts[0] + "." + parts[1], "yyyyMMdd.HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None), DateTimeKind.Utc);
        }

        if (parts.Length == 3)
        {
            // Дата, время и миллисекунды
            return DateTime.SpecifyKind(DateTime.ParseExact(string.Join(".", parts), "yyyyMMdd.HHmmss.fff", CultureInfo.InvariantCulture, DateTimeStyles.None), DateTimeKind.Utc);
        }

        if (parts.Length >= 4)
        {
            // IANA часовой пояс
            var tzIana = string.Join(".", parts.Skip(3));
            // The parsed value holds the zone's wall-clock time with Kind Unspecified. For
            // example, 10:00 in Europe/Berlin at +01:00 returns 09:00 UTC.
            var dateUtc = DateTime.ParseExact(string.Join(".", parts.Take(3)), "yyyyMMdd.HHmmss.fff", CultureInfo.InvariantCulture, DateTimeStyles.None);
            var timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(TZConvert.IanaToWindows(tzIana));
            var offset = timeZoneInfo.GetUtcOffset(dateUtc);
            return new DateTimeOffset(dateUtc, offset).UtcDateTime;
        }

        // Reached only when the trimmed input is empty or consists only of dots.
        throw new FormatException($"Unknown datetime format: {dateTimeStr}");
    }
}
