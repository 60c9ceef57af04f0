/*
 * Loads instrument definitions from a headerless comma-separated file in which header rows set the
 * column layout for the data rows that follow them. A row whose first field contains "Profile"
 * turns its column names into a name-to-position dictionary and registers a class map for one of
 * four record types. Any other row is parsed with the map registered for its type and converted to
 * a DxFeedInstrument through the session mapper.
 */
using CsvHelper;
using CsvHelper.Configuration;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using Quasania.Core.Classes;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.MapHeaders;
using Quasania.Core.DataProviders.DxFeed.Models;

namespace Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed
{
   public class InstrumentsDataReader
   {
      /// <summary>
      /// With specified csv map header
      /// </summary>
      public static DxFeedInstrument[] Read(string filePath)
      {
         // Header rows are detected by their content rather than by CsvHelper, and with
         // MissingFieldFound set to null a record shorter than the map expects does not throw.
         CsvConfiguration config = new(CultureInfo.InvariantCulture)
         {
            HasHeaderRecord = false,
            Delimiter = ",",
            MissingFieldFound = null,
         };
         using Stream stream = new FileStream(filePath, FileMode.Open);
         using StreamReader sr = new(stream, Encoding.UTF8);
         using CsvReader csv = new(sr, config);
         List<DxFeedInstrument> instrumentList = [];
         while (csv.Read())
         {
            string instrumentType = csv.GetField(0);
            if (instrumentType.Contains("Profile"))
            {
               // Column names start after the first double quote, so a raw record X"a,b,c yields
               // the names a, b and c; without a quote IndexOf gives -1, nothing is removed and
               // the whole record is split.
               string[] headerString = csv.Parser.RawRecord.Remove(0, csv.Parser.RawRecord.IndexOf((char)34) + 1).Split(',', StringSplitOptions.None);
               Dictionary<string, int> dxFeedStreamerFieldMapToMyClass = [];
               for (int i = 0; i < headerString.Length; i += 1)
               {
                  // Positions follow that split, giving a=0, b=1 and c=2; a repeated name makes
                  // Add throw.
                  dxFeedStreamerFieldMapToMyClass.Add(headerString[i], i);
               }

               ClassMap map = null;
               // Prefix checks let a header type such as FutureProfile pick the Future map; a
               // Profile row of any other type registers nothing.
               if (instrumentType.StartsWith("Future"))
                  map = new InstrumentMapHeader<DataProviders.DataReaders.Csv.Map.DxFeed.Classes.Future>(dxFeedStreamerFieldMapToMyClass);
               else if (instrumentType.StartsWith("Index"))
                  map = new InstrumentMapHeader<DataProviders.DataReaders.Csv.Map.DxFeed.Classes.Index>(dxFeedStreamerFieldMapToMyClass);
               else if (instrumentType.StartsWith("ProductInitialMargin"))
                  map = new InstrumentMapHeader<DataProviders.DataReaders.Csv.Map.DxFeed.Classes.ProductIns>(dxFeedStreamerFieldMapToMyClass);
               else if (instrumentType.StartsWith("Stock"))
                  map = new InstrumentMapHeader<DataProviders.DataReaders.Csv.Map.DxFeed.Classes.Stock>(dxFeedStreamerFieldMapToMyClass);

               if (map != null)
                  csv.Context.RegisterClassMap(map);
            }
            else
            {
               DxFeedInstrument instrument = null;
               // Only exact type names match here, so a data row of an unknown type is skipped;
               // each known type is read with the map that an earlier Profile row registered for
               // its class.
               switch (instrumentType)
               {
                  case "Future":
                     instrument = Session.Instance.Mapper.Map<DxFeedInstrument>(csv.GetRecord<Classes.Future>()); break;
                  case "Index":
                     instrument = Session.Instance.Mapper.Map<DxFeedInstrument>(csv.GetRecord<Classes.Index>()); break;
                  case "ProductInitialMargin":
                     instrument = Session.Instance.Mapper.Map<DxFeedInstrument>(csv.GetRecord<Classes.ProductIns>()); break;
                  case "Stock":
                     instrument = Session.Instance.Mapper.Map<DxFeedInstrument>(csv.GetRecord<Classes.Stock>()); break;
               }
               if (instrument != null)
                  instrumentList.Add(instrument);
            }
         }
         // The result is an empty array when the file has no recognised data rows.
         return [.. instrumentList];
      }
   }
}
