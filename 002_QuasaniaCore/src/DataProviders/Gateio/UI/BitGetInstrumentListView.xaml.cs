/*
 * Code-behind for a WPF list control that watches its DataContext and attaches a handler to
 * FilterChanged on any BitGetInstrumentManager assigned to it.
 */
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.DataProviders.BitGet;

namespace Quasania.Core.DataProviders.GateIo.UI
{
    /// <summary>
    /// Interaction logic for the InstrumentListView WPF UserCntrol.
    /// </summary>
    public partial class BitGetInstrumentListView : UserControl
    {
        public BitGetInstrumentListView()
        {
            InitializeComponent();
            DataContextChanged += _tickerListViewDataContextChanged;
        }

        private void _tickerListViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as cast gives null for a cleared or differently typed DataContext, so such
            // changes are skipped.
            var im = e.NewValue as BitGetInstrumentManager;
            if (im != null)
            {
                im.FilterChanged += (sender, e) => { };
            }
        }
    }
}
