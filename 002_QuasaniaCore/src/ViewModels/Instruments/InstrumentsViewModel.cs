using System;

namespace Quasania.Core.ViewModels.Instruments
{
    /// <summary>
    /// The view model of an instrument list as the list views (IB's and dxFeed's InstrumentListView)
    /// see it: they listen to FilterChanged, raised when the list's filter changes.
    /// </summary>
    public class InstrumentsViewModel : ViewModelBase
    {
        public event EventHandler FilterChanged;
    }
}
