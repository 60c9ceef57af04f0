/*
 * Declares reading all instruments and three removals: of everything, of one connection's
 * instruments with an exclusion list, and of one connection's instruments asynchronously.
 */
using Quasania.Model.Model;

namespace Quasania.DB.DAL.Interfaces.Instruments
{
    public interface IInstrumentRepository
    {
        Task<IEnumerable<Instrument>> GetAll();

        void RemoveAll();

        void RemoveAll(int connectionId, List<string> excludeList);

        Task<bool> RemoveAllByConnection(int connectionId);
    }
}
