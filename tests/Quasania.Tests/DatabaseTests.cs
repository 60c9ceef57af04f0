/*
 * Exercises the SQLite database end to end. Each test gets its own database file, which the
 * constructor migrates from empty and Dispose deletes. The tests check that the migrations reach
 * the current model with its seed rows, and that the connection, instrument, instrument map and
 * instrument list repositories read back rows written earlier. Writes and reads use separate
 * contexts from the same factory, so results come from the file and not from entities a context
 * still tracks.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Quasania.DB.DAL;
using Quasania.DB.DAL.Repositories.Connections;
using Quasania.DB.DAL.Repositories.Instruments;
using Quasania.Model.Model;

namespace Quasania.Tests
{
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID directory per instance: xUnit creates a new instance for every test, so no
        /// two tests share a file and Dispose can remove the whole directory.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), $"quasania-{Guid.NewGuid():N}", "Quasania.db");
        private readonly DbContextFactory _factory;

        public DatabaseTests()
        {
            _factory = new DbContextFactory(_path);
            using var context = _factory.GetContext();
            // Migrate applies every migration to the empty file, creating the schema and the seed
            // rows the tests rely on.
            context.Database.Migrate();
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep the file open; clearing them first lets the
            // recursive delete remove the database file.
            SqliteConnection.ClearAllPools();
            Directory.Delete(Path.GetDirectoryName(_path), true);
        }

        [Fact]
        public void Migrate_EmptyDatabase_ReachesModelWithSeedData()
        {
            using var context = _factory.GetContext();

            // This is false only when the migrations' snapshot matches the current model, so a
            // model change without a migration fails here.
            Assert.False(context.Database.HasPendingModelChanges());
            Assert.Empty(context.Database.GetPendingMigrations());
            foreach (var entity in context.Model.GetEntityTypes())
            {
                var columns = context.Database.SqlQuery<string>($"SELECT name AS Value FROM pragma_table_info({entity.GetTableName()})").ToList();
                // Both sides are sorted, so only the set of column names is compared, not their
                // order or types.
                Assert.Equal(entity.GetProperties().Select(p => p.GetColumnName()).OrderBy(n => n), columns.OrderBy(n => n));
            }

            // Range(3, 11) yields ids 3 through 13, so the seeded providers must be exactly these
            // eleven.
            Assert.Equal(Enumerable.Range(3, 11), context.DataProviders.OrderBy(x => x.Id).Select(x => x.Id));
            Assert.Equal("Gate", context.DataProviders.Single(x => x.Id == 7).Code);
            Assert.Equal("Bitget", context.DataProviders.Single(x => x.Id == 10).Name);
            Assert.Equal(42, context.SystemOptions.Count());
            Assert.Equal("AxisColor", context.SystemOptions.Single(x => x.Id == 13).Code);
            Assert.Equal("Ctrl + F9", context.SystemOptions.Single(x => x.Code == "Chart;DrawingTools;RiskReward").Value);
        }

        [Fact]
        public async Task ConnectionAndInstrumentRepositories_ReturnStoredRows()
        {
            using (var context = _factory.GetContext())
            {
                var connection = new Connection { Name = "BG", Code = "BG1", DataProviderId = 10 };
                connection.Options.Add(new ConnectionOption { Name = "ApiKey", Value = "k" });
                connection.Instruments.Add(new Instrument { Symbol = "BTCUSDT", Type = "Spot", Currency = "USDT", Exchange = "BG" });
                connection.Instruments.Add(new Instrument { Symbol = "ETHUSDT", Type = "Future" });
                context.Connections.Add(connection);
                context.Connections.Add(new Connection { Name = "OKX", DataProviderId = 8, Instruments = { new Instrument { Symbol = "BTC-USDT" } } });
                context.SaveChanges();
            }

            using (var context = _factory.GetContext())
            {
                // The assertions below need GetAll to load DataProvider and Options with each
                // connection.
                var connection = (await new ConnectionRepository(context).GetAll()).Single(x => x.Name == "BG");
                Assert.Equal("BitGet", connection.DataProvider.Code);
                Assert.Equal("k", Assert.Single(connection.Options).Value);

                var repository = new InstrumentRepository(context);
                var spot = repository.FindBy(x => x.ConnectionId == connection.Id && x.Symbol == "BTCUSDT" && x.Type.ToUpper() == "SPOT").Single();
                Assert.Equal("USDT", spot.Currency);

                // After saving, the third context expects only the OKX instrument: both of BG's
                // are gone and the other connection's row is untouched.
                Assert.True(await repository.RemoveAllByConnection(connection.Id));
                context.SaveChanges();
            }

            using (var context = _factory.GetContext())
            {
                Assert.Equal(new[] { "BTC-USDT" }, (await new InstrumentRepository(context).GetAll()).Select(x => x.Symbol));
            }
        }

        [Fact]
        public async Task InstrumentMapAndListRepositories_ReturnStoredRowsWithInstruments()
        {
            using (var context = _factory.GetContext())
            {
                var connection = new Connection { Name = "BG", DataProviderId = 10 };
                var instruments = Enumerable.Range(0, 4).Select(i => new Instrument { Symbol = $"S{i}" }).ToList();
                connection.Instruments.AddRange(instruments);
                context.Connections.Add(connection);
                // Three maps: (S0, S1), (S2, S0), (S2, S3); S0 appears once on each side.
                context.InstrumentMaps.Add(new InstrumentMap { FirstInstrument = instruments[0], SecondInstrument = instruments[1] });
                context.InstrumentMaps.Add(new InstrumentMap { FirstInstrument = instruments[2], SecondInstrument = instruments[0] });
                context.InstrumentMaps.Add(new InstrumentMap { FirstInstrument = instruments[2], SecondInstrument = instruments[3] });
                var list = new InstrumentList { Name = "Watch", IsDefault = true, Connection = connection };
                list.InstrumentInstrumentLists.Add(new InstrumentInstrumentList { Instrument = instruments[3] });
                context.InstrumentLists.Add(list);
                context.SaveChanges();
            }

            using var readContext = _factory.GetContext();
            var maps = new InstrumentMapRepository(readContext);
            // The single expected map, (S2, S3), is the third one inserted, so the call with 1 and
            // 2 must pass over the first two.
            var page = (await maps.GetPage(1, 2)).ToList();
            Assert.Equal("S2", Assert.Single(page).FirstInstrument.Symbol);
            Assert.Equal("S3", page[0].SecondInstrument.Symbol);

            var s0 = readContext.Instruments.Single(x => x.Symbol == "S0").Id;
            // The instrument can sit on either side, so the other side's symbol is taken: (S0, S1)
            // gives S1, (S2, S0) gives S2, and (S2, S3) must not be returned.
            Assert.Equal(new[] { "S1", "S2" }, (await maps.GetInstrumentMapByInstrument(s0)).Select(x => x.FirstInstrumentId == s0 ? x.SecondInstrument.Symbol : x.FirstInstrument.Symbol).OrderBy(x => x));

            // GetAll must load each list's link rows together with their Instrument for the symbol
            // check to pass.
            var watch = Assert.Single(await new InstrumentListRepository(readContext).GetAll());
            Assert.Equal("S3", Assert.Single(watch.InstrumentInstrumentLists).Instrument.Symbol);
        }
    }
}
