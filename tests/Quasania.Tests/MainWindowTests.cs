/*
 * These tests exercise Session against a fresh SQLite settings file in a temporary folder, which
 * the constructor migrates and installs as Session.Instance.DbContextFactory, and which Dispose
 * deletes. Session.Instance is shared, so the tests run in the "Settings database" collection, and
 * each removes the connections it added from ConfiguredConnections. MainFeed and
 * MainFeedConnectionOptions, in the second namespace, give Session a provider with code "MainFeed"
 * whose connection and options classes it can build. Only the options properties marked
 * CustomConnectionOption are expected to be saved and read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Quasania.Core.Attributes;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.MainFeed;
using Quasania.DB.DAL;
using Quasania.DB.DAL.Repositories.Connections;
using Quasania.Model.Model;

namespace Quasania.Tests
{
    /// <summary>
    /// What the main window's Connections tab does without WPF: a connection added with its
    /// options, the name check of its options window, and the instruments a manager adds.
    /// </summary>
    [Collection("Settings database")]
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own folder and database.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "quasania-mainwindow-" + Guid.NewGuid().ToString("N"));
        private readonly DbContextFactory _factory;
        private readonly DataProvider _provider;

        public MainWindowTests()
        {
            _factory = new DbContextFactory(Path.Combine(_folder, "Quasania.db"));
            using var context = _factory.GetContext();
            // Migrate creates the file and its schema.
            context.Database.Migrate();
            // Session resolves the provider code "MainFeed" to the classes defined below.
            _provider = new DataProvider { Code = "MainFeed", Name = "Main feed" };
            context.DataProviders.Add(_provider);
            context.SaveChanges();
            Session.Instance.DbContextFactory = _factory;
        }

        public void Dispose()
        {
            // Pooled connections keep the file open, and deleting the folder would fail without
            // clearing them.
            SqliteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public async Task AddedConnection_IsMadeAgainWithItsStoredOptions()
        {
            // The new options take the provider's name.
            var options = Assert.IsType<MainFeedConnectionOptions>(Session.CreateOptions(_provider));
            Assert.Equal("Main feed", options.Name);
            // The surrounding spaces are trimmed on saving, as the "Main one" check shows.
            options.Name = " Main one ";
            options.APIKey = "key-1";
            options.Depth = 25;
            // ConnectionType has a private setter, so it is set through this method.
            options.SetConnectionType(ConnectionType.Broker);
            options.Note = "not an option";

            var added = Session.Instance.AddConnection(options);
            try
            {
                Assert.Contains(added, Session.Instance.ConfiguredConnections);

                using var context = _factory.GetContext();
                // The row is read back from the database so the connection is rebuilt from what
                // was stored.
                var row = await new ConnectionRepository(context).GetById(added.Id);
                var made = Assert.IsType<MainFeed>(Session.CreateConnection(row));
                Assert.Equal("Main one", made.Name);
                // DataProvider holds the provider's name, not its code.
                Assert.Equal("Main feed", made.DataProvider);
                var stored = Assert.IsType<MainFeedConnectionOptions>(made.Options);
                Assert.Equal(("key-1", 25, ConnectionType.Broker), (stored.APIKey, stored.Depth, stored.ConnectionType));
                // Only the options marked CustomConnectionOption are stored.
                Assert.Null(stored.Note);
                // Three rows are stored: APIKey, Depth and ConnectionType.
                Assert.Equal(3, row.Options.Count);
            }
            finally
            {
                // Removing it keeps this connection out of the shared list other tests read.
                Session.Instance.ConfiguredConnections.Remove(added);
            }
        }

        [Fact]
        public void NewConnection_OffersProvidersWithAConnectionClassAndRefusesAMissingOrTakenName()
        {
            var codes = Session.Instance.GetDataProviders().Select(a => a.Code).ToList();
            Assert.Contains("Okx", codes);
            Assert.Contains("MainFeed", codes);
            // Binance and Bybit are absent from the offered providers.
            Assert.DoesNotContain("Binance", codes);
            Assert.DoesNotContain("Bybit", codes);

            var added = Session.Instance.AddConnection(new MainFeedConnectionOptions { Name = "Taken", DataProviderId = _provider.Id });
            try
            {
                // A blank name is refused.
                Assert.True(Session.Instance.IsInvalidConnection(new MainFeedConnectionOptions { Name = " " }));
                // "Taken " matches the taken name once trimmed.
                Assert.True(Session.Instance.IsInvalidConnection(new MainFeedConnectionOptions { Name = "Taken " }));
                Assert.False(Session.Instance.IsInvalidConnection(new MainFeedConnectionOptions { Name = "Free" }));
            }
            finally
            {
                Session.Instance.ConfiguredConnections.Remove(added);
            }
        }

        [Fact]
        public async Task AddedInstruments_AreStoredOncePerConnection()
        {
            var connection = new MainFeed { Id = StoreConnection("Feed") };
            var other = new MainFeed { Id = StoreConnection("Other") };
            // The other connection already holds BTCUSDT SPOT, which must not block this
            // connection.
            await other.AddInstruments(new List<Instrument> { new Instrument { Symbol = "BTCUSDT", Type = "SPOT" } });

            // The duplicate within the list is stored once, so two instruments come back.
            var first = await connection.AddInstruments(new List<Instrument>
            {
                new Instrument { Symbol = "BTCUSDT", Type = "SPOT" },
                new Instrument { Symbol = "ETHUSDT", Type = "SPOT" },
                new Instrument { Symbol = "BTCUSDT", Type = "SPOT" }
            });
            // BTCUSDT SPOT is already stored, so only the FUTURE one is added; the same symbol
            // with another type counts as new.
            var second = await connection.AddInstruments(new List<Instrument>
            {
                new Instrument { Symbol = "BTCUSDT", Type = "SPOT" },
                new Instrument { Symbol = "BTCUSDT", Type = "FUTURE" }
            });

            Assert.Equal(new[] { "BTCUSDT", "ETHUSDT" }, first.Select(a => a.Symbol));
            Assert.Equal(("BTCUSDT", "FUTURE"), (Assert.Single(second).Symbol, second[0].Type));
            using var context = _factory.GetContext();
            // Three rows for this connection and one for the other show instruments are kept apart
            // per connection.
            Assert.Equal(3, context.Instruments.Count(a => a.ConnectionId == connection.Id));
            Assert.Equal(1, context.Instruments.Count(a => a.ConnectionId == other.Id));
        }

        /// <summary>
        /// Writes a Connection row straight to the database and returns its generated Id.
        /// </summary>
        private int StoreConnection(string name)
        {
            using var context = _factory.GetContext();
            var row = new Connection { Name = name, DataProviderId = _provider.Id };
            context.Connections.Add(row);
            context.SaveChanges();
            return row.Id;
        }
    }
}

namespace Quasania.Core.DataProviders.MainFeed
{
    /// <summary>
    /// Connect always succeeds, and no instrument manager is made.
    /// </summary>
    public class MainFeed : ConnectionBase
    {
        public override Task<bool> Connect() => Task.FromResult(true);

        public override IInstrumentManager CreateInstrumentManager() => null;
    }

    /// <summary>
    /// The three marked properties are the ones stored; the unmarked Note is not.
    /// </summary>
    public class MainFeedConnectionOptions : ConnectionOptionsBase
    {
        [CustomConnectionOption]
        public string APIKey { get; set; }

        [CustomConnectionOption]
        public int Depth { get; set; }

        [CustomConnectionOption]
        public ConnectionType ConnectionType { get; private set; }

        public string Note { get; set; }

        public void SetConnectionType(ConnectionType connectionType)
        {
            ConnectionType = connectionType;
        }
    }
}
