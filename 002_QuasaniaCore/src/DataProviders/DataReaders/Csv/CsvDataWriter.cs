/*
 * Writes TEntity records as delimited text through the CsvHelper class map TEntityMapper, using
 * the same invariant-culture settings as the reader. Write replaces the whole file. WriteAsync
 * appends to the end of the file and creates it when it is missing. With hasHeaderRecord true,
 * each call writes a header row before its records. Neither method catches exceptions, so IO and
 * mapping errors reach the caller.
 */
using CsvHelper;
using CsvHelper.Configuration;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Quasania.Core.DataProviders.DataReaders.Csv
{
    public class CsvDataWriter<TEntity, TEntityMapper>
        where TEntity : class
        where TEntityMapper : class
    {
        public static void Write(string filePath, IEnumerable<TEntity> records, bool hasHeaderRecord = false, string delimiter = ";")
        {
            CsvConfiguration csvConfiguration = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = hasHeaderRecord,
                Delimiter = delimiter,
                MissingFieldFound = null, // Обработка отсутствующих полей
                TrimOptions = TrimOptions.Trim // Автоматическое обрезание пробелов
            };

            // Passing false for append truncates any existing file, so the previous content is
            // lost.
            using (var stream = new StreamWriter(filePath, false, System.Text.Encoding.UTF8))
            {
                using (var csv = new CsvWriter(stream, csvConfiguration, leaveOpen: false))
                {
                    // The map must be registered before WriteRecords, because the columns come
                    // from it.
                    csv.Context.RegisterClassMap(typeof(TEntityMapper));
                    csv.WriteRecords(records);
                }
                stream.Close();
            }
        }

        /// <summary>
        /// Returns true once all records have been written. A failure throws an exception and never
        /// returns false.
        /// </summary>
        public static async Task<bool> WriteAsync(string filePath, IEnumerable<TEntity> records, bool hasHeaderRecord = false, string delimiter = ";")
        {
            CsvConfiguration csvConfiguration = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = hasHeaderRecord,
                Delimiter = delimiter,
                MissingFieldFound = null, // Обработка отсутствующих полей
                TrimOptions = TrimOptions.Trim // Автоматическое обрезание пробелов
            };

            // FileMode.Append adds new rows after the existing content. Calling it twice with the
            // same records therefore stores them twice. FileShare.Read lets readers open the file
            // while it is being written.
            using (var stream = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.Read))
            using (var writer = new StreamWriter(stream, System.Text.Encoding.UTF8))
            using (var csv = new CsvWriter(writer, csvConfiguration, leaveOpen: false))
            {
                csv.Context.RegisterClassMap(typeof(TEntityMapper));
                await csv.WriteRecordsAsync(records);
                return true;
            }
        }
    }
}
