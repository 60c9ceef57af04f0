using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Interfaces
{
    /// <summary>
    /// The view model that fetches, filters and adds the instruments of one connection; the
    /// connection also uses it to turn provider instruments into stored ones.
    /// </summary>
    public interface IInstrumentManager
    {
        /// <summary>Raised with the instruments the manager stored for its connection.</summary>
        event InstrumentsAdded InstrumentsAdded;

        Task<List<Instrument>> ConvertToInstruments(List<object> insCollection, string type, List<string> symbolList = null);

        List<string> GetDefaultInstruments();

        string GetDefaultType();
    }
}
