using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace Quasania.DB.DAL.Repositories
{
    /// <summary>
    /// The base of the repositories: the context's set of <typeparamref name="T"/> and queries on it.
    /// Changes are saved by the caller through the context.
    /// </summary>
    public class GenericRepository<T, TContext>
        where T : class
        where TContext : DbContext
    {
        private readonly TContext _context;

        public GenericRepository(TContext context)
        {
            _context = context;
        }

        protected DbSet<T> DbSet => _context.Set<T>();

        /// <summary>
        /// The entities that match the predicate, queried on the database.
        /// </summary>
        public IQueryable<T> FindBy(Expression<Func<T, bool>> predicate)
        {
            return DbSet.Where(predicate);
        }

        /// <summary>
        /// Adds the entity to the context; the caller saves it.
        /// </summary>
        public void Add(T entity)
        {
            DbSet.Add(entity);
        }
    }
}
