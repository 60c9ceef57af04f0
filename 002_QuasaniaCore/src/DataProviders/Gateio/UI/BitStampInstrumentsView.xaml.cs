/*
 * Code-behind for a WPF control that keeps the BitStampInstrumentManager it is bound to, picking
 * it up each time its DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.DataProviders.BitStamp;

namespace Quasania.Core.DataProviders.GateIo.UI
{
    /// <summary>
    /// Interaction logic for the BitStampInstrumentsView WPF UserControl.
    /// </summary>
    public partial class BitStampInstrumentsView : UserControl
    {
        /// <summary>
        /// Set only from DataContextChange.
        /// </summary>
        private BitStampInstrumentManager _im;

        public BitStampInstrumentsView()
        {
            InitializeComponent();

            DataContextChanged += DataContextChange;
        }

        private void DataContextChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null or differently typed DataContext leaves _im holding the manager seen before.
            var im = e.NewValue as BitStampInstrumentManager;
            if (im != null)
            {
                this._im = im;
            }
        }
    }
}
