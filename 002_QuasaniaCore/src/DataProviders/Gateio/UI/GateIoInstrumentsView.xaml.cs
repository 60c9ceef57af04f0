/*
 * Code-behind for a WPF control that keeps the GateIoInstrumentManager it is bound to, picking it
 * up each time its DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quasania.Core.DataProviders.GateIo.UI
{
    /// <summary>
    /// Interaction logic for the GateIoInstrumentsView WPF UserControl.
    /// </summary>
    public partial class GateIoInstrumentsView : UserControl
    {
        /// <summary>
        /// Set only from DataContextChange.
        /// </summary>
        private GateIoInstrumentManager _im;

        public GateIoInstrumentsView()
        {
            InitializeComponent();

            DataContextChanged += DataContextChange;
        }

        private void DataContextChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null or differently typed DataContext leaves _im holding the manager seen before.
            var im = e.NewValue as GateIoInstrumentManager;
            if (im != null)
            {
                this._im = im;
            }
        }
    }
}
