/*
 * Code-behind that swaps the view's data context: when it receives an InteractiveBrokers
 * connection, it wraps that connection in an instrument manager and binds the view to the manager.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quasania.Core.DataProviders.InteractiveBrokers.UI
{

    /// <summary>
    /// Логика взаимодействия для IBInstrumentsView.xaml
    /// </summary>
    public partial class IBInstrumentsView : UserControl
    {
        private InteractiveBrokersInstrumentManager _vm;

        public IBInstrumentsView()
        {

            InitializeComponent();

            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is InteractiveBrokers ib)
                {
                    _vm = new InteractiveBrokersInstrumentManager(ib);
                    // Reassigning raises DataContextChanged again, but the manager is not an
                    // InteractiveBrokers, so the handler does nothing the second time.
                    DataContext = _vm;
                }
            };

        }

    }
}
