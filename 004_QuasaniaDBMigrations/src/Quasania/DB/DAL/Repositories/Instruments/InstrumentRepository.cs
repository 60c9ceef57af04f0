using Quasania.DB.DAL.Interfaces.Instruments;
using Quasania.Model.Model;
using Microsoft.EntityFrameworkCore;

namespace Quasania.DB.DAL.Repositories.Instruments
{
    /// <summary>
    /// Provides repository methods for CRUD operations on the <see cref="Instrument"/> entity.
    /// Extends <see cref="GenericRepository{T, TContext}"/> and implements <see cref="IInstrumentRepository"/>.
    /// </summary>
    public class InstrumentRepository : GenericRepository<Instrument, QuasaniaContext>, IInstrumentRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentRepository"/> class.
        /// </summary>
        /// <param name="context">The application database context.</param>
        public InstrumentRepository(QuasaniaContext context) : base(context) { }

        /// <summary>
        /// Gets all instruments ordered by symbol, descending.
        /// </summary>
        public Task<IEnumerable<Instrument>> GetAll() =>
            Task.FromResult(DbSet.OrderByDescending(x => x.Symbol).AsEnumerable());

        /// <summary>
        /// Removes all instruments from the database.
        /// </summary>
        /// <remarks>
        /// This operation will remove all instrument records. Use with caution.
        /// </remarks>
        public void RemoveAll()
        {
            // Every row is loaded and tracked before removal, so memory grows with the table size.
            var allInstruments = DbSet.ToList();
            DbSet.RemoveRange(allInstruments);
        }

        /// <summary>
        /// Removes all instruments for a specific connection, excluding specified symbols.
        /// </summary>
        /// <param name="connectionId">The ID of the connection.</param>
        /// <param name="excludeList">List of symbols to exclude from removal.</param>
        public void RemoveAll(int connectionId, List<string> excludeList)
        {
            // EF Core translates Contains on the local list into a SQL IN over symbols, so an
            // empty list excludes nothing and every instrument of the connection is removed.
            var instrumentsToRemove = DbSet
                .Where(x => x.ConnectionId == connectionId && !excludeList.Contains(x.Symbol))
                .ToList();
            
            DbSet.RemoveRange(instrumentsToRemove);
        }

        /// <summary>
        /// Asynchronously removes all instruments for a specific connection.
        /// </summary>
        /// <param name="connectionId">The ID of the connection whose instruments should be removed.</param>
        /// <returns>True if the operation was successful, false otherwise.</returns>
        public Task<bool> RemoveAllByConnection(int connectionId)
        {
            // Errors raised while querying or marking rows make this return false instead of
            // throwing.
            try
            {
                // This query is not materialized, so Any and RemoveRange each run it against the
                // database, and RemoveRange loads and tracks every matching row.
                var instrumentsToRemove = DbSet.Where(x => x.ConnectionId == connectionId);
                if (instrumentsToRemove.Any())
                {
                    // RemoveRange only marks the rows as deleted in the context; nothing leaves
                    // the database until the caller saves changes.
                    DbSet.RemoveRange(instrumentsToRemove);
                }
                return Task.FromResult(true);
            }
            catch (Exception)
            {
                return Task.FromResult(false);
            }
        }
    }
}
