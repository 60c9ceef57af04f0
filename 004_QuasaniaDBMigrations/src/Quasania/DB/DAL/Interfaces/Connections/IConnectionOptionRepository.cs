/*
 * Declares asynchronous reads of connection options: the whole set, or one option by its Id.
 */
using Quasania.Model.Model;

namespace Quasania.DB.DAL.Interfaces.Connections
{
    public interface IConnectionOptionRepository
    {
        Task<IEnumerable<ConnectionOption>> GetAll();

        Task<ConnectionOption> GetById(int id);
    }
}
