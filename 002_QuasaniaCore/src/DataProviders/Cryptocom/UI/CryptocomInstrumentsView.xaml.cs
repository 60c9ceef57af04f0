/*
 * Code-behind for an instruments view that keeps a reference to the instrument manager set as its
 * DataContext.
 */
using System.Windows.Controls;

using Quasania.Core.DataProviders.Cryptocom;

namespace Quasania.Core.DataProviders.Cryptocom.UI
{
    /// <summary>
    /// Interaction logic for CryptocomInstrumentsView.xaml
    /// </summary>
    public partial class CryptocomInstrumentsView : UserControl
    {
        /// <summary>
        /// Stays null until a manager arrives through DataContext.
        /// </summary>
        private CryptocomInstrumentManager? _manager;

        public CryptocomInstrumentsView()
        {
            InitializeComponent();

            this.DataContextChanged += This_DataContextChanged;
        }

        private void This_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // A null or non-manager DataContext leaves _manager holding the last manager seen.
            if (e.NewValue is CryptocomInstrumentManager manager)
            {
                _manager = manager;
            }
        }
    }
}
