/*
 * Checks core services against real files: a SQLite settings database and CSV files in a temporary
 * folder that each test instance creates and deletes on Dispose. System options are saved and then
 * loaded again from the migrated database through the process-wide Session.Instance and
 * SystemOptions.Instance. The CSV writer and reader must round-trip candles and drop a malformed
 * row. The exporter must write rows and report progress that only rises. StringHelper's date
 * parsing and "#" number format are pinned to exact values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Quasania.Core.Classes;
using Quasania.Core.Classes.Exporters;
using Quasania.Core.Controllers;
using Quasania.Core.Helpers;
using Quasania.DB.DAL;
using Quasania.Core.DataProviders.DataReaders.Csv;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.MapHeaders;
using Quasania.Core.DataProviders.DataWriters.Csv.Map.DxFeed.MapHeaders;
using Quasania.Core.Interfaces;
using DxCandle = Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes.Candle;

namespace Quasania.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel. This matters because this class
    /// replaces the process-wide DbContextFactory and reloads the SystemOptions singleton.
    /// </summary>
    [Collection("Settings database")]
    public class CoreServicesTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own empty folder and
        /// database.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "quasania-core-" + Guid.NewGuid().ToString("N"));

        public CoreServicesTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // Pooled SQLite connections keep the database file open. Clearing the pools first lets
            // the recursive delete remove Quasania.db instead of failing on a locked file.
            SqliteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SystemOptions_ChangedOptionsAreReadBackAfterRestart()
        {
            var factory = new DbContextFactory(Path.Combine(_folder, "Quasania.db"));
            using (var context = factory.GetContext())
            {
                // Migrate builds the schema and the seed rows that the first Load reads back.
                context.Database.Migrate();
            }
            // This must be set before Load so the options come from this fresh database rather
            // than any earlier one.
            Session.Instance.DbContextFactory = factory;

            var options = SystemOptions.Instance;
            options.Load();
            // Seeded values.
            Assert.True(options.LogInFile);
            Assert.Equal(0, options.EmailPort);

            options.PathToProject = Path.Combine(_folder, "Custom");
            options.LogInFile = false;
            options.EmailPort = 587;
            // An IANA id resolved through TimeZoneConverter, so the same zone is found on Windows
            // and Linux.
            options.TimeZone = TimeZoneConverter.TZConvert.GetTimeZoneInfo("Europe/Berlin");
            options.Save();

            // A restart reads everything from the database again.
            options.Load();
            Assert.Equal(Path.Combine(_folder, "Custom"), options.PathToProject);
            Assert.False(options.LogInFile);
            Assert.Equal(587, options.EmailPort);
            // Only the base offset is compared (one hour for Berlin), not the zone's id or
            // instance.
            Assert.Equal(TimeZoneConverter.TZConvert.GetTimeZoneInfo("Europe/Berlin").BaseUtcOffset, options.TimeZone.BaseUtcOffset);
            using (var context = factory.GetContext())
            {
                // Saving twice must update the existing "CstPrjPath" row, never add a second one.
                Assert.Equal(1, context.SystemOptions.Count(o => o.Code == "CstPrjPath"));
            }
        }

        [Fact]
        public void CsvCandles_WrittenByWriter_AreReadBackWithSameValues()
        {
            var file = Path.Combine(_folder, "candles.csv");
            var candles = new IHistoricalCandle[]
            {
                new DxCandle { Time = new DateTime(2024, 3, 5, 14, 7, 9), Sequence = 1, Count = 12, Open = 101.5, High = 102.25, Low = 100.75, Close = 101, Volume = 350.5, VWAP = 101.3, BidVolume = 40, AskVolume = 60, ImpVolatility = 0.21, OpenInterest = 1000 },
                new DxCandle { Time = new DateTime(2024, 3, 5, 14, 8, 0), Sequence = 2, Count = null, Open = 101, High = 101.5, Low = 100.5, Close = 100.75, Volume = null, VWAP = null, BidVolume = null, AskVolume = 5, ImpVolatility = null, OpenInterest = null },
            };

            CsvDataWriter<IHistoricalCandle, HistoricalCandleWriteMapHeader>.Write(file, candles, true);
            var read = CsvDataReader<DxCandle, HistoricalCandleReadMapHeader>.Read(file, true);

            Assert.Equal(2, read.Length);
            for (int i = 0; i < candles.Length; i++)
            {
                var expected = candles[i];
                var actual = read[i];
                Assert.Equal(expected.Time, actual.Time);
                Assert.Equal(expected.Sequence, actual.Sequence);
                Assert.Equal(expected.Count, actual.Count);
                Assert.Equal(expected.Open, actual.Open);
                Assert.Equal(expected.High, actual.High);
                Assert.Equal(expected.Low, actual.Low);
                Assert.Equal(expected.Close, actual.Close);
                Assert.Equal(expected.Volume, actual.Volume);
                Assert.Equal(expected.VWAP, actual.VWAP);
                Assert.Equal(expected.BidVolume, actual.BidVolume);
                Assert.Equal(expected.AskVolume, actual.AskVolume);
                Assert.Equal(expected.ImpVolatility, actual.ImpVolatility);
                Assert.Equal(expected.OpenInterest, actual.OpenInterest);
            }
        }

        [Fact]
        public void CsvReader_MalformedRow_IsSkippedAndTheOthersAreRead()
        {
            var file = Path.Combine(_folder, "candles.csv");
            var good = new IHistoricalCandle[]
            {
                new DxCandle { Time = new DateTime(2024, 3, 5, 14, 7, 9), Sequence = 1, Open = 1, High = 2, Low = 0.5, Close = 1.5 },
                new DxCandle { Time = new DateTime(2024, 3, 5, 14, 8, 9), Sequence = 2, Open = 1.5, High = 2.5, Low = 1, Close = 2 },
            };
            CsvDataWriter<IHistoricalCandle, HistoricalCandleWriteMapHeader>.Write(file, good, true);
            var lines = File.ReadAllLines(file).ToList();
            // A row whose time is no date.
            lines.Insert(2, "not-a-date" + lines[1].Substring(lines[1].IndexOf(';')));
            File.WriteAllLines(file, lines);

            var read = CsvDataReader<DxCandle, HistoricalCandleReadMapHeader>.Read(file, true);

            // The bad row, a copy of sequence 1, must vanish. The rows around it keep their order.
            Assert.Equal(new long[] { 1, 2 }, read.Select(c => c.Sequence));
        }

        [Fact]
        public void Exporter_WritesFileAndReportsProgress()
        {
            var file = Path.Combine(_folder, "export.csv");
            var data = new DataObject
            {
                Columns = new List<string> { "Time", "Price" },
                Rows = new List<object[]> { new object[] { "09:30", 101.5 }, new object[] { "09:31", 101.75 } }
            };
            var progress = new List<double>();

            // Result blocks until the export task ends. Each progress report is appended to the
            // list.
            var result = Exporter<CsvExportMechanism>.BeginExportAsync(data, file, progress.Add, new System.Threading.CancellationTokenSource()).Result;

            Assert.True(result);
            // A header of column names, then one line per row. Fields are joined by ';' and 101.5
            // is written with a dot.
            Assert.Equal(new[] { "Time;Price", "09:30;101.5", "09:31;101.75" }, File.ReadAllLines(file));
            // Progress finishes at exactly 1.0 and never goes down on the way.
            Assert.Equal(1.0, progress.Last());
            Assert.True(progress.SequenceEqual(progress.OrderBy(p => p)));
        }

        [Fact]
        public void StringHelper_ParseDate_ReadsMillisecondsAndZoneToUtc()
        {
            // Without a zone suffix the time is taken as UTC, and the third part gives
            // milliseconds (250).
            Assert.Equal(new DateTime(2024, 1, 5, 9, 30, 0, 250, DateTimeKind.Utc), StringHelper.ParseDate("20240105.093000.250"));
            // 12:00 in Moscow, UTC+3, becomes 09:00 UTC.
            Assert.Equal(new DateTime(2024, 1, 5, 9, 0, 0, 0, DateTimeKind.Utc), StringHelper.ParseDate("20240105.120000.000.Europe/Moscow"));
            Assert.Throws<FormatException>(() => StringHelper.ParseDate("2024-01-05"));
        }

        [Fact]
        public void StringHelper_HashFormat_GroupsWithSpacesAndKeepsSign()
        {
            // -1234567.891 is grouped by thousands with spaces and rounded to two places after a
            // comma, keeping the minus sign.
            Assert.Equal("-1 234 567,89", StringHelper.Format(-1234567.891, "#"));
        }
    }
}
