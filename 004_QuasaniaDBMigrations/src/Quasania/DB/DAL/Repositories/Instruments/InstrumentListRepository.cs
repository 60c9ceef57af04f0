using Quasania.Model.Model;
using Microsoft.EntityFrameworkCore;

namespace Quasania.DB.DAL.Repositories.Instruments
{
    /// <summary>
    /// Provides repository operations for instrument lists (watchlists).
    /// </summary>
    public class InstrumentListRepository : GenericRepository<InstrumentList, QuasaniaContext>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentListRepository"/> class.
        /// </summary>
        /// <param name="context">The application database context.</param>
        public InstrumentListRepository(QuasaniaContext context) : base(context) { }

        /// <summary>
        /// Gets all instrument lists ordered by ID, each with its instruments.
        /// </summary>
        public Task<IEnumerable<InstrumentList>> GetAll() =>
            Task.FromResult(DbSet
                .Include(x => x.InstrumentInstrumentLists)
                .ThenInclude(x => x.Instrument)
                .OrderBy(x => x.Id)
                .AsEnumerable());
    }
}
