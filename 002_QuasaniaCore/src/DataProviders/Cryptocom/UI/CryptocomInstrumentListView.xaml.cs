/*
 * Code-behind for an instrument list view that subscribes to the FilterChanged event of whatever
 * instrument manager becomes its DataContext.
 */
using System.Windows.Controls;

using Quasania.Core.DataProviders.Cryptocom;

namespace Quasania.Core.DataProviders.Cryptocom.UI
{
    /// <summary>
    /// Interaction logic for CryptocomInstrumentListView.xaml
    /// </summary>
    public partial class CryptocomInstrumentListView : UserControl
    {

        public CryptocomInstrumentListView()
        {
            InitializeComponent();

            this.DataContextChanged += This_DataContextChanged;
        }

        private void This_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Only a new value that is a CryptocomInstrumentManager gets the subscription; null or
            // any other type is ignored.
            if (e.NewValue is CryptocomInstrumentManager manager)
            {
                manager.FilterChanged += Manager_FilterChanged;
            }
        }

        private void Manager_FilterChanged(object? sender, System.EventArgs e)
        {
        }
    }
}
