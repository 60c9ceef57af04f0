/*
 * Declares asynchronous reads of instrument maps: all of them, one page of a given size, or those
 * tied to one instrument Id.
 */
using Quasania.Model.Model;

namespace Quasania.DB.DAL.Interfaces.Instruments
{
    public interface IInstrumentMapRepository
    {
        Task<IEnumerable<InstrumentMap>> GetAll();

        Task<IEnumerable<InstrumentMap>> GetPage(int page, int pageItems);

        Task<IEnumerable<InstrumentMap>> GetInstrumentMapByInstrument(int id);
    }
}
