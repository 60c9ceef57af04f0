using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Quasania.Core.Classes;
using Quasania.DB.DAL;
using Quasania.Model.Model;

namespace Quasania.Tests
{
    /// <summary>
    /// A new settings database in a temporary folder, made the session's, holding one connection
    /// with the given instruments. The session reads its connections before the row is stored, so
    /// the row is not made as its provider's class (whose client holds WPF types).
    /// </summary>
    internal sealed class SettingsDatabaseWithConnection : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "quasania-connection-" + Guid.NewGuid().ToString("N"));

        public SettingsDatabaseWithConnection(params Instrument[] instruments)
        {
            var factory = new DbContextFactory(Path.Combine(_folder, "Quasania.db"));
            using var context = factory.GetContext();
            context.Database.Migrate();
            Session.Instance.DbContextFactory = factory;
            _ = Session.Instance.ConfiguredConnections;

            var connection = new Connection { Name = "Exchange", DataProviderId = 3 };
            connection.Instruments.AddRange(instruments);
            context.Connections.Add(connection);
            context.SaveChanges();
            ConnectionId = connection.Id;
        }

        public int ConnectionId { get; }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
        }
    }
}
