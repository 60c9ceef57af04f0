/*
 * Code-behind for the instrument list control; it only loads the layout defined in XAML and holds
 * no logic.
 */
using System.Windows.Controls;

namespace Quasania.Core.DataProviders.InteractiveBrokers.UI
{

    /// <summary>
    /// Логика взаимодействия для IBInstrumentListView.xaml
    /// </summary>
    public partial class IBInstrumentListView : UserControl
    {

        public IBInstrumentListView()
        {
            InitializeComponent();
        }

    }
}
