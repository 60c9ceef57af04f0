/*
 * Reads a delimited text file into an array of TEntity, mapping columns through the CsvHelper
 * class map TEntityMapper. Read is static and keeps no state between calls. It opens the file,
 * optionally consumes a header row, then converts the remaining rows one at a time. A row that
 * fails to convert is logged to the console and skipped, so the result can hold fewer items than
 * the file has rows. An empty file gives an empty array.
 */
using CsvHelper;
using CsvHelper.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quasania.Core.DataProviders.DataReaders.Csv
{
    public class CsvDataReader<TEntity, TEntityMapper>
        where TEntity : class
        where TEntityMapper : class
    {
        public static TEntity[] Read(string filePath, bool hasHeaderRecord = false, string delimiter = ";")
        {
            // Invariant culture makes numbers parse with '.' as the decimal separator whatever the
            // machine locale is. A null MissingFieldFound stops short rows from throwing.
            CsvConfiguration csvConfiguration = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = hasHeaderRecord,
                Delimiter = delimiter,
                MissingFieldFound = null, // Обработка отсутствующих полей
                TrimOptions =  TrimOptions.Trim, // Автоматическое обрезание пробелов
                BadDataFound = (args) =>
                    {
                        // Malformed rows are only reported here and reading goes on.
                        Console.WriteLine("Error reading row: " + args.RawRecord);
                    }
            };

            // FileShare.ReadWrite lets the file be read while another process still has it open
            // for writing.
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(fileStream, System.Text.Encoding.UTF8))
            using (var csv = new CsvReader(reader, csvConfiguration, false))
            {
                // TEntityMapper must be a ClassMap for TEntity, or registration fails before any
                // row is read.
                csv.Context.RegisterClassMap(typeof(TEntityMapper));

                List<TEntity> records = new List<TEntity>();

                // The header row is read first, so the loop below sees data rows only.
                if (hasHeaderRecord)
                {
                    csv.Read(); //read header row
                    csv.ReadHeader(); //check header row
                }

                while (csv.Read())
                {
                    try
                    {
                        TEntity record = csv.GetRecord<TEntity>();
                        records.Add(record);
                    }
                    catch (Exception ex)
                    {
                        // This is where you handle exceptions that occur while parsing the records
                        Console.WriteLine($"Error reading record at line {csv.Parser.Row}: {ex.Message}");
                        Console.WriteLine("Problematic record: " + csv.Parser.RawRecord);
                    }
                }

                // When every row fails to convert, the result is an empty array and no exception
                // is raised.
                return records.ToArray();
            }
        }
    }
}
