using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Quasania.DB.DAL
{
    /// <summary>
    /// Makes contexts on the program's SQLite settings database file.
    /// </summary>
    public class DbContextFactory
    {
        private readonly DbContextOptions<QuasaniaContext> _options;

        /// <summary>
        /// The database in the user's application data folder: %APPDATA%\QUASANIA\Quasania.db.
        /// </summary>
        public DbContextFactory()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QUASANIA", "Quasania.db"))
        {
        }

        /// <summary>
        /// The database in the given file; its folder is created when missing.
        /// </summary>
        public DbContextFactory(string databasePath)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(databasePath));
            Directory.CreateDirectory(folder);
            _options = new DbContextOptionsBuilder<QuasaniaContext>()
                .UseSqlite(new SqliteConnectionStringBuilder { DataSource = databasePath }.ToString())
                .Options;
        }

        /// <summary>
        /// A new context on the database; the caller disposes it.
        /// </summary>
        public QuasaniaContext GetContext()
        {
            return new QuasaniaContext(_options);
        }
    }
}
