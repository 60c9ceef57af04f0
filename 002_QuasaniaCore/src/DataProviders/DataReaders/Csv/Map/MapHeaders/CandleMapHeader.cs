/*
 * Maps rows of a wide CSV export onto Candle objects by column position rather than by header
 * name, picking fifteen scattered columns such as 1, 4, 13 and 83. Most numeric fields go through
 * the nested converters, which turn a literal "null" cell into a null value instead of handing it
 * to number parsing. The two timestamps are read with different format constants.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.Classes;

namespace Quasania.Core.DataProviders.DataReaders.Csv.Map.MapHeaders
{
    public class CandleMapHeader: ClassMap<Candle>
    {
        /// <summary>
        /// Each converter lower-cases the cell before comparing it, so "NULL" or "Null" also yield
        /// null; any other text is left to the CsvHelper base converter.
        /// </summary>
        public class NullableIntConverter : Int32Converter
        {
            public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
            {
                if (text.ToLower() == "null") return null;
                return base.ConvertFromString(text, row, memberMapData);
            }
        }

        public class NullableDoubleConverter : DoubleConverter
        {
            public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
            {
                if (text.ToLower() == "null") return null;
                return base.ConvertFromString(text, row, memberMapData);
            }
        }
        public class NullableLongConverter : Int64Converter
        {
            public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
            {
                if (text.ToLower() == "null") return null;
                return base.ConvertFromString(text, row, memberMapData);
            }
        }
        public CandleMapHeader()
        {
            Map(_ => _.Symbol).Index(1, -1);
            Map(_ => _.EventTime).Index(4, -1).TypeConverterOption.Format(Format.DateTime1);
            // Time is read with a different pattern than EventTime, so each format constant has to
            // match its own column in the export.
            Map(_ => _.Time).Index(13, -1).TypeConverterOption.Format(Format.DateTime2);
            // Sequence has no custom converter, so a "null" cell here is not turned into null.
            Map(_ => _.Sequence).Index(14, -1);
            // Count and the bid and ask volumes use the int converter, so a fractional value such
            // as 2.5 would not parse there, even though Volume is read as a double.
            Map(_ => _.Count).Index(12, -1).TypeConverter<NullableIntConverter>();
            Map(_ => _.Open).Index(20, -1).TypeConverter<NullableDoubleConverter>();
            Map(_ => _.High).Index(21, -1).TypeConverter<NullableDoubleConverter>();
            Map(_ => _.Low).Index(22, -1).TypeConverter<NullableDoubleConverter>();
            Map(_ => _.Close).Index(19, -1).TypeConverter<NullableDoubleConverter>();
            Map(_ => _.Volume).Index(26, -1).TypeConverter<NullableDoubleConverter>();
            Map(_ => _.VWAP).Index(27, -1).TypeConverter<NullableDoubleConverter>();
            Map(_ => _.BidVolume).Index(25, -1).TypeConverter<NullableIntConverter>();
            // The indices do not follow field order: AskVolume is at column 54, far from BidVolume
            // at 25.
            Map(_ => _.AskVolume).Index(54, -1).TypeConverter<NullableIntConverter>();
            Map(_ => _.ImpVolatility).Index(83, -1).TypeConverter<NullableDoubleConverter>();
            Map(_ => _.OpenInterest).Index(61, -1).TypeConverter<NullableDoubleConverter>();
        }
    }
}
