/*
 * Edits a strategy's data series from the property grid. ResolveEditor keeps the edited
 * StrategyBase and its DataCalcContext and shows the context's name. The button copies the
 * strategy's current series parameters into a new DataSeriesParamsViewModel and opens
 * DataSeriesParamWindow modally. On confirmation it stores that view model back on the strategy.
 * ResolveEditor has to run before a click, because the click handler reads both fields.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.DataCalc;
using Quasania.Core.Interfaces;
using Quasania.Core.ViewModels.DataSeries;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Quasania.Core.CustomProperties.Editors
{
    /// <summary>
    /// Логика взаимодействия для DataSeriesEditor.xaml
    /// </summary>
    public partial class DataSeriesEditor : UserControl, ITypeEditor
    {
        public DataSeriesEditor()
        {
            InitializeComponent();
        }
        public static readonly DependencyProperty ValueProperty =
           DependencyProperty.Register("Value", typeof(object), typeof(DataSeriesEditor), new PropertyMetadata(null));

        private DataCalcContext _dataCalcContext;
        private StrategyBase _strategy;

        public object Value
        {
            get { return (object)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            // When the instance is not a StrategyBase, the fields and the text keep whatever they
            // held before.
            if (propertyItem.Instance is StrategyBase strategy)
            {
                _dataCalcContext = strategy.GetDataCalcContext();
                _strategy = strategy;
                textBox.Text = _dataCalcContext.Name;
            }

            return this;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var model = new DataSeriesParamsViewModel();
            if (_strategy.DataSeriesSeriesParams != null)
            {
                model.Instrument = _strategy.DataSeriesSeriesParams.Instrument;
                model.DataSeriesType = _strategy.DataSeriesSeriesParams.DataSeriesType;
                model.DataSeriesValue = _strategy.DataSeriesSeriesParams.DataSeriesValue;

                if (model.Instrument != null)
                {
                    // The connection is matched by id in the view model's own Connections list,
                    // and becomes null when no id matches.
                    model.SelectedConnection = model.Connections.FirstOrDefault(a => a.Id == _strategy.DataSeriesSeriesParams.Instrument.ConnectionId);
                    model.SelectedType = _strategy.DataSeriesSeriesParams.Instrument.Type;
                }
                else
                {
                    // With no instrument, the first connection is preselected, or null when the
                    // list is empty.
                    model.SelectedConnection = model.Connections.FirstOrDefault();
                }

                if (_strategy.DataSeriesSeriesParams.DataSeriesFormat != null)
                {
                    // The entry taken from DataSeriesFormats is the one with equal Value and Type,
                    // or null when none matches.
                    model.DataSeriesFormat = model.DataSeriesFormats.FirstOrDefault(a => a.Value == _strategy.DataSeriesSeriesParams.DataSeriesFormat.Value && a.Type == _strategy.DataSeriesSeriesParams.DataSeriesFormat.Type);
                }
            }

            var window = new DataSeriesParamWindow(model);
            if (window.ShowDialog() == true)
            {
                // The edited view model itself becomes the strategy's parameters. A cancelled
                // dialog leaves them unchanged.
                _strategy.DataSeriesSeriesParams = model;
                // The text is refreshed from the context's name, not from the view model.
                textBox.Text = _dataCalcContext.Name;
            }
        }
    }
}
