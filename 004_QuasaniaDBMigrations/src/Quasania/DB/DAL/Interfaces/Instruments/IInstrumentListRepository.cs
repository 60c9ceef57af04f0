using Quasania.Model.Model;

namespace Quasania.DB.DAL.Interfaces.Instruments
{
    public interface IInstrumentListRepository
    {
        Task<IEnumerable<InstrumentList>> GetAll();
    }
}
