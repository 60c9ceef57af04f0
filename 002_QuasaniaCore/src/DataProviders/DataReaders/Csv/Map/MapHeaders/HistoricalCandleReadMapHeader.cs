/*
 * Binds CSV candle rows to Candle by column position rather than by header name. It also supplies
 * converters that let numeric columns be blank or hold NaN. Time is parsed with a fixed pattern,
 * while most price and volume fields go through the nullable converters nested in the map.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using System;

using Quasania.Core.DataProviders.DataReaders.Csv.Map.Classes;

namespace Quasania.Core.DataProviders.DataReaders.Csv.Map.MapHeaders;

public class HistoricalCandleReadMapHeader : ClassMap<Candle>
{
   public HistoricalCandleReadMapHeader()
   {
      // The text must hold four year digits followed by two digits each for month, day, hour,
      // minute and second, with no separators.
      Map(r => r.Time).Index(0).TypeConverterOption.Format("yyyyMMddHHmmss");
      Map(r => r.Sequence).Index(1);
      Map(r => r.Count).Index(4).TypeConverter<NullableIntConverter>();

      // Indices do not follow column order: Low comes from 12, Open from 13 and High from 14.
      // Positions such as 2, 3 and 5 to 11 are not mapped.
      Map(r => r.Open).Index(13).TypeConverter<NullableDoubleConverter>();
      Map(r => r.High).Index(14).TypeConverter<NullableDoubleConverter>();
      Map(r => r.Low).Index(12).TypeConverter<NullableDoubleConverter>();
      Map(r => r.Close).Index(20).TypeConverter<NullableDoubleConverter>();
      Map(r => r.Volume).Index(21).TypeConverter<NullableDoubleConverter>();
      Map(r => r.VWAP).Index(22).TypeConverter<NullableDoubleConverter>();
      Map(r => r.BidVolume).Index(19).TypeConverter<NullableIntConverter>();
      Map(r => r.AskVolume).Index(26).TypeConverter<NullableIntConverter>();
      Map(r => r.ImpVolatility).Index(27).TypeConverter<NullableDoubleConverter>();
      Map(r => r.OpenInterest).Index(25).TypeConverter<NullableDoubleConverter>();
   }

   public class NullableIntConverter : Int32Converter
   {
      /// <summary>
      /// Blank text and NaN in any letter case, since the text is lowercased before comparing,
      /// become a null int; anything else, such as "42", is left to Int32Converter.
      /// </summary>
      public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
      {
         if (string.IsNullOrEmpty(text) || text.ToLower() == "nan")
            return default(int?);
         else
            return base.ConvertFromString(text, row, memberMapData);
      }
   }

   public class NullableDoubleConverter : DoubleConverter
   {
      /// <summary>
      /// The same rule applies to doubles: "NaN" gives null rather than double.NaN, while "12.5" is
      /// parsed by DoubleConverter.
      /// </summary>
      public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
      {
         if (string.IsNullOrEmpty(text) || text.ToLower() == "nan")
            return default(double?);
         else
            return base.ConvertFromString(text, row, memberMapData);
      }
   }

   public class NullableLongConverter : Int64Converter
   {
      /// <summary>
      /// The same blank-or-NaN rule applies here, producing a null long, and other text goes to
      /// Int64Converter.
      /// </summary>
      public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
      {
         if (string.IsNullOrEmpty(text) || text.ToLower() == "nan")
            return default(long?);
         else
            return base.ConvertFromString(text, row, memberMapData);
      }
   }
}
