using Quasania.DB.DAL.Interfaces.Connections;
using Quasania.Model.Model;
using Microsoft.EntityFrameworkCore;

namespace Quasania.DB.DAL.Repositories.Connections
{
    /// <summary>
    /// Provides methods for accessing and managing <see cref="Connection"/> entities.
    /// </summary>
    public class ConnectionRepository : GenericRepository<Connection, QuasaniaContext>, IConnectionRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionRepository"/> class.
        /// </summary>
        /// <param name="context">The application database context.</param>
        public ConnectionRepository(QuasaniaContext context) : base(context) { }

        /// <summary>
        /// Gets all connections ordered by name, descending.
        /// </summary>
        public Task<IEnumerable<Connection>> GetAll() =>
            Task.FromResult(DbSet
                .Include(x => x.Options)
                .Include(x => x.DataProvider)
                .OrderByDescending(x => x.Name)
                .AsEnumerable());

        /// <summary>
        /// Gets a specific connection by its ID.
        /// </summary>
        /// <param name="id">The connection ID.</param>
        public Task<Connection> GetById(int id) =>
            Task.FromResult(DbSet
                .Include(x => x.Options)
                .Include(x => x.DataProvider)
                .FirstOrDefault(x => x.Id == id));
    }
}
