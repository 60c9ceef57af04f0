/*
 * Code-behind for a WPF list control that watches its DataContext and attaches a handler to
 * FilterChanged on any GateIoInstrumentManager assigned to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quasania.Core.DataProviders.GateIo.UI
{
    /// <summary>
    /// Interaction logic for the InstrumentListView WPF UserCntrol.
    /// </summary>
    public partial class GateIoInstrumentListView : UserControl
    {
        public GateIoInstrumentListView()
        {
            InitializeComponent();
            DataContextChanged += _tickerListViewDataContextChanged;
        }

        private void _tickerListViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as cast gives null for a cleared or differently typed DataContext, so such
            // changes are skipped.
            var im = e.NewValue as GateIoInstrumentManager;
            if (im != null)
            {
                im.FilterChanged += (sender, e) => { };
            }
        }
    }
}
