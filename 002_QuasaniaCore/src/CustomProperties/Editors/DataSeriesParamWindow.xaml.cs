/*
 * Shows the given series-parameters view model as a modal dialog. Its button sets DialogResult to
 * true, which closes the window and signals confirmation to the caller.
 */
using System.Windows;
using Quasania.Core.ViewModels.DataSeries;

namespace Quasania.Core.CustomProperties.Editors
{
    /// <summary>
    /// Логика взаимодействия для DataSeriesParamWindow.xaml
    /// </summary>
    public partial class DataSeriesParamWindow : Window
    {
        public DataSeriesParamWindow(DataSeriesParamsViewModel dataSeriesParamsViewModel)
        {
            InitializeComponent();

            DataContext = dataSeriesParamsViewModel;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
