/*
 * A CsvHelper class map that binds each Candle property to the column of the same name and
 * attaches a converter to the time and numeric columns. Each numeric converter checks for one
 * placeholder word before handing the text to CsvHelper's own parser for that type. The date
 * converter strips an optional trailing offset or "Z" and parses the remaining text against a
 * fixed pattern. It then sets the DateTime kind according to which suffix was found.
 */
using CsvHelper.Configuration;
using CsvHelper;
using CsvHelper.TypeConversion;
using System;
using System.Globalization;
using System.Linq;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes;

namespace Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.MapHeaders
{
    /// <summary>
    /// Maps candle rows to Candle by the header's column names (the property names). Numeric
    /// columns use converters that turn a text placeholder into null instead of failing the parse.
    /// </summary>
    public class CandleMapHeader : ClassMap<Candle>
    {
        public CandleMapHeader()
        {
            Map(m => m.Symbol);
            // EventTime and Time share the date converter, so an empty or whitespace cell becomes
            // DateTime.MinValue.
            Map(m => m.EventTime).TypeConverter<DateTimeWithOffsetConverter>();
            Map(m => m.Time).TypeConverter<DateTimeWithOffsetConverter>();
            // Symbol and Sequence have no converter attached, so CsvHelper's default converter for
            // the property type parses them.
            Map(m => m.Sequence);
            Map(m => m.Count).TypeConverter<NullableIntConverter>();
            Map(m => m.Open).TypeConverter<NullableDoubleConverter>();
            Map(m => m.High).TypeConverter<NullableDoubleConverter>();
            Map(m => m.Low).TypeConverter<NullableDoubleConverter>();
            Map(m => m.Close).TypeConverter<NullableDoubleConverter>();
            Map(m => m.Volume).TypeConverter<NullableDoubleConverter>();
            Map(m => m.VWAP).TypeConverter<NullableDoubleConverter>();
            Map(m => m.BidVolume).TypeConverter<NullableIntConverter>();
            Map(m => m.AskVolume).TypeConverter<NullableIntConverter>();
            Map(m => m.ImpVolatility).TypeConverter<NullableDoubleConverter>();
            Map(m => m.OpenInterest).TypeConverter<NullableDoubleConverter>();
        }

        public class NullableIntConverter : Int32Converter
        {
            public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
            {
                // Lowercasing makes "NULL" and "Null" match too. Any other text, including an
                // empty cell, is passed to Int32Converter.
                if (text.ToLower() == "null")
                    return null;
                return base.ConvertFromString(text, row, memberMapData);
            }
        }
        public class NullableDoubleConverter : DoubleConverter
        {
            public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
            {
                // Only "nan" in any casing becomes null here. Other text, "null" included, is
                // handed to DoubleConverter.
                if (text.ToLower() == "nan")
                    return null;
                return base.ConvertFromString(text, row, memberMapData);
            }
        }
        public class NullableLongConverter : Int64Converter
        {
            public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
            {
                // This works like the int converter but falls back to Int64Converter.
                if (text.ToLower() == "null")
                    return null;
                return base.ConvertFromString(text, row, memberMapData);
            }
        }

        public class DateTimeWithOffsetConverter : DefaultTypeConverter
        {
            public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
            {
                // Blank input returns default(DateTime) without attempting a parse.
                if (string.IsNullOrWhiteSpace(text))
                    return default(DateTime);

                try
                {
                    // A '.' anywhere in the text selects the fractional pattern. That pattern
                    // needs exactly seven fraction digits, so other digit counts fail
                    // TryParseExact.
                    var parseFormat = text.Contains(".") ? "yyyy-MM-dd HH:mm:ss.fffffff" : "yyyy-MM-dd HH:mm:ss";

                    var dateTimeString = text;
                    var offset = "";

                    // Only a 12-character suffix that follows the 19 characters of date and time
                    // and starts with a sign is split off as an offset (a shorter text's dashes
                    // are the date's own).
                    if (text.Length >= 19 + 12 && (text[text.Length - 12] == '+' || text[text.Length - 12] == '-'))
                    {
                        dateTimeString = text.Substring(0, text.Length - 12);
                        offset = text.Substring(text.Length - 12);
                    }
                    else if (text.EndsWith("Z", StringComparison.OrdinalIgnoreCase))
                    {
                        dateTimeString = text.Substring(0, text.Length - 1);
                        offset = "Z";
                    }

                    // With InvariantCulture and DateTimeStyles.None, the parsed value has Kind
                    // Unspecified until one of the branches below sets it.
                    if (DateTime.TryParseExact(dateTimeString, parseFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
                    {
                        if (!string.IsNullOrEmpty(offset))
                        {
                            if (offset == "Z")
                            {
                                result = DateTime.SpecifyKind(result, DateTimeKind.Utc);
                                // A "Z" suffix is read as UTC, but the value returned is converted
                                // to the machine's local time.
                                return result.ToLocalTime();
                            }
                            else if (offset.Length == 12 && (offset[0] == '+' || offset[0] == '-'))
                            {
                                // Sign, hours in four digits, and minutes in the last four.
                                int hours = int.Parse(offset.Substring(1, 4));
                                // Characters 5 to 7 of the suffix are skipped. Hours come from
                                // characters 1 to 4, and minutes from characters 8 to 11.
                                int minutes = int.Parse(offset.Substring(8, 4));
                                var timeSpan = new TimeSpan(hours, minutes, 0);

                                if (offset[0] == '-')
                                    timeSpan = -timeSpan;

                                // Subtracting the offset yields UTC. For example, a clock of 12:30
                                // with a positive offset of 2 hours 30 minutes becomes 10:00 UTC.
                                // With a negative sign, the offset is added instead.
                                result = result.Subtract(timeSpan);
                                return DateTime.SpecifyKind(result, DateTimeKind.Utc);
                            }
                        }

                        // Text without a suffix keeps its clock value and is marked Local.
                        return DateTime.SpecifyKind(result, DateTimeKind.Local);
                    }
                }
                catch
                {
                    // A rethrow lets an int.Parse FormatException from a malformed offset reach
                    // CsvHelper unchanged.
                    throw;
                }

                // Every parse failure ends here as DateTime.MinValue. Nothing is
                // reported back to CsvHelper.
                return default(DateTime);
            }
        }
    }
}
