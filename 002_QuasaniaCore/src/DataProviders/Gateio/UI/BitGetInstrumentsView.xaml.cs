/*
 * Code-behind for a WPF control that keeps the BitGetInstrumentManager it is bound to, picking it
 * up each time its DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.DataProviders.BitGet;

namespace Quasania.Core.DataProviders.GateIo.UI
{
    /// <summary>
    /// Interaction logic for the BitGetInstrumentsView WPF UserControl.
    /// </summary>
    public partial class BitGetInstrumentsView : UserControl
    {
        /// <summary>
        /// Set only from DataContextChange.
        /// </summary>
        private BitGetInstrumentManager _im;

        public BitGetInstrumentsView()
        {
            InitializeComponent();

            DataContextChanged += DataContextChange;
        }

        private void DataContextChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null or differently typed DataContext leaves _im holding the manager seen before.
            var im = e.NewValue as BitGetInstrumentManager;
            if (im != null)
            {
                this._im = im;
            }
        }
    }
}
