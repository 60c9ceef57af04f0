/*
 * Code-behind for the trading options control; it only loads the layout defined in XAML and holds
 * no logic.
 */
using System.Windows.Controls;

namespace Quasania.Core.DataProviders.InteractiveBrokers.UI
{

    /// <summary>
    /// Логика взаимодействия для IBTradingOptionsView.xaml
    /// </summary>
    public partial class IBTradingOptionsView : UserControl
    {

        public IBTradingOptionsView()
        {
            InitializeComponent();
        }

    }
}
