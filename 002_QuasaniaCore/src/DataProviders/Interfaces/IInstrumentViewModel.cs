/*
 * Contract for a view model that exposes one settable OperationCommand, ViewInstrumentCommand.
 */
using Quasania.Core.Classes;

namespace Quasania.Core.DataProviders.Interfaces
{
    public interface IInstrumentViewModel
    {
        OperationCommand ViewInstrumentCommand { get; set; }
    }
}
