/*
 * WPF code-behind that keeps a reference to the KucoinInstrumentManager given as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quasania.Core.DataProviders.Kucoin.UI
{
    /// <summary>
    /// Interaction logic for KucoinInstrumentsView.xaml
    /// </summary>
    public partial class KucoinInstrumentsView : UserControl
    {
        /// <summary>
        /// The last manager seen as DataContext; null until one is assigned.
        /// </summary>
        private KucoinInstrumentManager instrumentManager;



        public KucoinInstrumentsView()
        {
            
            InitializeComponent();
            DataContextChanged += KucoinInstrumentsView_DataContextChanged;
        }

        private void KucoinInstrumentsView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a KucoinInstrumentManager replaces the stored reference; a null or other
            // DataContext leaves the previous manager in place.
            if(e.NewValue is KucoinInstrumentManager instrumentManager)
                this.instrumentManager = instrumentManager;
        }
    }
}
