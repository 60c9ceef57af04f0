/*
 * Works as a standalone version of the data-series editor. SetObject hands it the strategy and
 * shows the name of its current series. The button fills a DataSeriesParamsViewModel from the
 * strategy's parameters and edits it in DataSeriesParamWindow. On confirmation it writes the view
 * model back and shows its DisplayName. SetObject must come before a click.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.Classes;
using Quasania.Core.DataCalc;
using Quasania.Core.ViewModels.DataSeries;

namespace Quasania.Core.CustomProperties.Editors
{
    /// <summary>
    /// Логика взаимодействия для DataSeriesEditorControl.xaml
    /// </summary>
    public partial class DataSeriesEditorControl : UserControl
    {
        private StrategyBase _strategy;

        public DataSeriesEditorControl()
        {
            InitializeComponent();
        }

        public void SetObject(object obj)
        {
            if (obj is StrategyBase strategy)
            {
                _strategy = strategy;
                textBox.Text = _strategy.DataSeriesSeriesParams?.DataSeriesName;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var model = new DataSeriesParamsViewModel();

            var value = _strategy.DataSeriesSeriesParams;
            if (value != null)
            {
                if (value.Instrument != null)
                {
                    // The connection is looked up by id among the session's configured
                    // connections, and is null when it is absent.
                    model.SelectedConnection = Session.Instance.ConfiguredConnections.FirstOrDefault(a => a.Id == value.Instrument.ConnectionId);
                    model.SelectedType = value.Instrument.Type;
                    model.Instrument = value.Instrument;
                }
                model.DataSeriesType = value.DataSeriesType;
                model.DataSeriesValue = value.DataSeriesValue;

                if (value.DataSeriesFormat != null)
                {
                    model.DataSeriesFormat = value.DataSeriesFormat;
                    // This replaces the assignment above with the list entry that has the same
                    // Type and Value, or with null when none matches.
                    model.DataSeriesFormat = model.DataSeriesFormats.FirstOrDefault(a => a.Type == value.DataSeriesFormat.Type && a.Value == value.DataSeriesFormat.Value);
                }
            }

            var window = new DataSeriesParamWindow(model);
            if (window.ShowDialog() == true)
            {
                // The view model object itself becomes the strategy's parameters. A cancelled
                // dialog changes nothing.
                _strategy.DataSeriesSeriesParams = model;
                textBox.Text = model.DisplayName;
            }
        }
    }
}
