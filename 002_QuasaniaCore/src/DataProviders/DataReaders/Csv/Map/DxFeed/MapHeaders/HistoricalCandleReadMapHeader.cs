/*
 * Reads DxFeed-style historical candle CSV rows into Candle objects for CsvHelper, binding each
 * property to a fixed zero-based column position rather than a header name. The nested converters
 * let numeric columns that are blank or hold "nan" come through as null instead of stopping the
 * read.
 */
using System;
using System.Linq;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using CsvHelper;
using CsvHelper.Configuration.Attributes;

namespace Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.MapHeaders
{
    public class HistoricalCandleReadMapHeader : CsvHelper.Configuration.ClassMap<Candle>
    {
        public HistoricalCandleReadMapHeader()
        {
            {
                CsvHelper.Configuration.MemberMap mapTime = this.Map(p => p.Time);
                // Time text must match this pattern exactly: four-digit year, month and day, a
                // hyphen, then 24-hour hours, minutes and seconds.
                mapTime.TypeConverterOption.Format("yyyyMMdd-HH:mm:ss");
                mapTime.Index(0);
                this.Map(p => p.Sequence).Index(1);
                this.Map(p => p.Count).Index(4).TypeConverter<NullableIntConverter>();
                // Positions are not in property order (Low is 12, Open 13, High 14), so the Index
                // values alone decide which column feeds each property, not the order of these Map
                // calls.
                this.Map(p => p.Open).Index(13).TypeConverter<NullableDoubleConverter>();
                this.Map(p => p.High).Index(14).TypeConverter<NullableDoubleConverter>();
                this.Map(p => p.Low).Index(12).TypeConverter<NullableDoubleConverter>();
                this.Map(p => p.Close).Index(20).TypeConverter<NullableDoubleConverter>();
                this.Map(p => p.Volume).Index(21).TypeConverter<NullableDoubleConverter>();
                this.Map(p => p.VWAP).Index(22).TypeConverter<NullableDoubleConverter>();
                this.Map(p => p.BidVolume).Index(19).TypeConverter<NullableIntConverter>();
                this.Map(p => p.AskVolume).Index(26).TypeConverter<NullableIntConverter>();
                this.Map(p => p.ImpVolatility).Index(27).TypeConverter<NullableDoubleConverter>();
                this.Map(p => p.OpenInterest).Index(25).TypeConverter<NullableDoubleConverter>();
            }
        }

        public class NullableIntConverter : Int32Converter
        {
            public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
            {
                // The check lower-cases the text, so "NaN" and "NAN" also become null; any other
                // non-numeric text still goes to the base parser, which rejects it.
                if (string.IsNullOrEmpty(text) || text.ToLower() == "nan") return null;
                return base.ConvertFromString(text, row, memberMapData);
            }
        }

        public class NullableDoubleConverter : DoubleConverter
        {
            public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
            {
                // Filtering "nan" here yields null rather than double.NaN for that field.
                if (string.IsNullOrEmpty(text) || text.ToLower() == "nan") return null;
                return base.ConvertFromString(text, row, memberMapData);
            }
        }

        public class NullableLongConverter : Int64Converter
        {
            public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
            {
                // Applies the same blank and "nan" rule to 64-bit integer columns.
                if (string.IsNullOrEmpty(text) || text.ToLower() == "nan") return null;
                return base.ConvertFromString(text, row, memberMapData);
            }
        }
    }
}
