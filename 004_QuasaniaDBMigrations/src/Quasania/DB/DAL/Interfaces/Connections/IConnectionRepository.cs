/*
 * Declares asynchronous reads of connections: all of them, or one by its Id.
 */
using Quasania.Model.Model;

namespace Quasania.DB.DAL.Interfaces.Connections
{
    public interface IConnectionRepository
    {
        Task<IEnumerable<Connection>> GetAll();

        Task<Connection> GetById(int id);
    }
}
