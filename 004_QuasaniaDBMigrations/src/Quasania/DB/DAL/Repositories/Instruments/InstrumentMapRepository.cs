using Quasania.DB.DAL.Interfaces.Instruments;
using Quasania.Model.Model;
using Microsoft.EntityFrameworkCore;

namespace Quasania.DB.DAL.Repositories.Instruments
{
    /// <summary>
    /// Provides repository operations for managing instrument mapping records.
    /// </summary>
    public class InstrumentMapRepository : GenericRepository<InstrumentMap, QuasaniaContext>, IInstrumentMapRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentMapRepository"/> class.
        /// </summary>
        /// <param name="context">The <see cref="QuasaniaContext"/> instance for data access.</param>
        public InstrumentMapRepository(QuasaniaContext context) : base(context) { }

        /// <summary>
        /// Gets all instrument mappings ordered by ID.
        /// </summary>
        /// <returns>A collection of <see cref="InstrumentMap"/> objects.</returns>
        public Task<IEnumerable<InstrumentMap>> GetAll() =>
            Task.FromResult(DbSet.OrderBy(x => x.Id).AsEnumerable());

        /// <summary>
        /// Retrieves a paginated collection of instrument maps, including their associated instruments.
        /// </summary>
        /// <param name="page">Zero-based page index.</param>
        /// <param name="pageItems">Number of items per page.</param>
        /// <returns>A paged collection of <see cref="InstrumentMap"/> entities.</returns>
        public Task<IEnumerable<InstrumentMap>> GetPage(int page, int pageItems) =>
            Task.FromResult(DbSet
                .Include(x => x.FirstInstrument)
                .Include(x => x.SecondInstrument)
                .OrderBy(x => x.Id)
                .Skip(page * pageItems)
                .Take(pageItems)
                .AsEnumerable());

        /// <summary>
        /// Retrieves instrument maps by instrument ID.
        /// </summary>
        /// <param name="id">The instrument ID to filter by.</param>
        /// <returns>A collection of matching <see cref="InstrumentMap"/> objects.</returns>
        public Task<IEnumerable<InstrumentMap>> GetInstrumentMapByInstrument(int id) =>
            Task.FromResult(DbSet
                .Include(x => x.FirstInstrument)
                .Include(x => x.SecondInstrument)
                .Where(x => x.FirstInstrumentId == id || x.SecondInstrumentId == id)
                .AsEnumerable());
    }
}
