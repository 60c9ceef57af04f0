// Stand-in for the data server's candle store (see Program.cs): the CSV file named on the command
// line, one candle a line, ';'-separated, starting with the symbol and the UTC time
// (e.g. "BTCUSDT;2024-01-02 10:00:00;42000;42100;41900;42050;12.5"); other lines are skipped.
using System.Globalization;
using System.IO.Compression;
using System.Text;

namespace QuasaniaServer
{
    public class CandleFile
    {
        private const DateTimeStyles Utc = DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;

        private readonly string _path;

        public CandleFile(string path)
        {
            _path = path;
        }

        /// <summary>
        /// The lines of the symbol from dateStart to dateEnd (both included; an empty bound is
        /// open), zipped as one CSV file a day; null when there are none.
        /// </summary>
        public byte[] Zip(string symbol, string dateStart, string dateEnd)
        {
            var start = string.IsNullOrEmpty(dateStart) ? DateTime.MinValue : DateTime.Parse(dateStart, CultureInfo.InvariantCulture, Utc);
            var end = string.IsNullOrEmpty(dateEnd) ? DateTime.MaxValue : DateTime.Parse(dateEnd, CultureInfo.InvariantCulture, Utc);
            var days = new SortedDictionary<string, StringBuilder>();
            foreach (var line in _path == null ? Array.Empty<string>() : File.ReadLines(_path))
            {
                var fields = line.Split(';');
                if (fields.Length < 2 || fields[0] != symbol
                    || !DateTime.TryParse(fields[1], CultureInfo.InvariantCulture, Utc, out var time)
                    || time < start || time > end)
                {
                    continue;
                }
                var day = time.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".csv";
                if (!days.TryGetValue(day, out var rows))
                {
                    days[day] = rows = new StringBuilder();
                }
                rows.AppendLine(line);
            }
            if (days.Count == 0)
            {
                return null;
            }

            using var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (var day in days)
                {
                    using var writer = new StreamWriter(zip.CreateEntry(day.Key).Open());
                    writer.Write(day.Value.ToString());
                }
            }
            return stream.ToArray();
        }
    }
}
