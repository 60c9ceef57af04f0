using Quasania.DB.DAL.Interfaces.Connections;
using Quasania.Model.Model;
using Microsoft.EntityFrameworkCore;

namespace Quasania.DB.DAL.Repositories.Connections
{
    /// <summary>
    /// Provides repository operations for managing <see cref="ConnectionOption"/> entities.
    /// Extends <see cref="GenericRepository{T, TContext}"/> and implements <see cref="IConnectionOptionRepository"/>.
    /// </summary>
    public class ConnectionOptionRepository : GenericRepository<ConnectionOption, QuasaniaContext>, IConnectionOptionRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionOptionRepository"/> class.
        /// </summary>
        /// <param name="context">The <see cref="QuasaniaContext"/> used for data access.</param>
        public ConnectionOptionRepository(QuasaniaContext context) : base(context)
        {
        }

        /// <summary>
        /// Retrieves all connection options ordered by name, descending.
        /// </summary>
        /// <returns>A collection of <see cref="ConnectionOption"/> entities.</returns>
        public Task<IEnumerable<ConnectionOption>> GetAll() =>
            Task.FromResult(DbSet.OrderByDescending(x => x.Name).AsEnumerable());

        /// <summary>
        /// Retrieves a connection option by its unique ID.
        /// </summary>
        /// <param name="id">The ID of the connection option to retrieve.</param>
        /// <returns>
        /// The <see cref="ConnectionOption"/> instance if found; otherwise, <c>null</c>.
        /// </returns>
        public Task<ConnectionOption> GetById(int id) =>
            Task.FromResult(DbSet.FirstOrDefault(x => x.Id == id));
    }
}
