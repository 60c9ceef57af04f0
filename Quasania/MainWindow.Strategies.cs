using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Core.Controllers;
using Quasania.Core.Enums;
using Quasania.Core.UI.Windows.Presets;
using Quasania.Core.ViewModels.Presets;
using Quasania.ViewModels.Strategies;
using Quasania.ViewModels.Strategies.Executor;
using Quasania.Windows.Strategies;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace Quasania
{
    public partial class MainWindow
    {
        #region Strategies

        private StrategiesViewModel _strategies;

        /// <summary>
        /// The Strategies tab: the strategy types of the custom project (the compiled one, else
        /// Quasania.Custom) and of Quasania.Extension, the chosen strategy's data series and
        /// parameters, its presets, and Run.
        /// </summary>
        public StrategiesViewModel Strategies
        {
            get
            {
                if (_strategies == null)
                {
                    _strategies = new StrategiesViewModel(typeof(Quasania.Custom.Strategies.Strategy).Assembly,
                                                          typeof(Quasania.Extension.Strategies.StrategyExtension).Assembly);
                    _strategies.PropertyChanged += Strategies_PropertyChanged;
                    ShowStrategy();
                }
                return _strategies;
            }
        }

        private void Strategies_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(StrategiesViewModel.Strategy))
            {
                ShowStrategy();
            }
        }

        /// <summary>
        /// Hands the chosen strategy to the data series editor and its parameters to the grid.
        /// </summary>
        private void ShowStrategy()
        {
            strategyDataSeries.SetObject(_strategies.Strategy);
            var definitions = new PropertyDefinitionCollection();
            foreach (var name in _strategies.ParameterNames)
            {
                definitions.Add(new PropertyDefinition { TargetProperties = { name } });
            }
            strategyParameters.PropertyDefinitions = definitions;
            // Set again so the rows read the values anew (after a preset).
            strategyParameters.SelectedObject = null;
            strategyParameters.SelectedObject = _strategies.Strategy;
        }

        /// <summary>
        /// A compile may have brought new strategies: the list is read again when it opens.
        /// </summary>
        private void StrategyTypes_DropDownOpened(object sender, EventArgs e)
        {
            Strategies.LoadStrategyTypes();
        }

        private void ReadStrategyPreset_Click(object sender, RoutedEventArgs e)
        {
            var presets = new PresetsViewModel(PresetType.Strategy, PresetFormModeEnum.Read);
            if (Strategies.Strategy != null && new PresetsWindow(presets) { Owner = this }.ShowDialog() == true && presets.SelectedPreset != null)
            {
                StrategiesViewModel.SetParameters(Strategies.Strategy, presets.GetData<Dictionary<string, object>>());
                ShowStrategy();
            }
        }

        private void SaveStrategyPreset_Click(object sender, RoutedEventArgs e)
        {
            if (Strategies.Strategy == null)
            {
                return;
            }
            var presets = new PresetsViewModel(PresetType.Strategy, PresetFormModeEnum.Save, StrategiesViewModel.GetParameters(Strategies.Strategy));
            if (new PresetsWindow(presets) { Owner = this }.ShowDialog() == true && presets.Save())
            {
                LogController.Print("Preset saved: " + presets.Name.Trim() + ".");
            }
        }

        private void EditStrategyPresets_Click(object sender, RoutedEventArgs e)
        {
            new PresetsWindow(new PresetsViewModel(PresetType.Strategy, PresetFormModeEnum.Edit)) { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// Runs the strategy over the connection of its data series and shows the run in the
        /// executor's portfolio window; closing the window stops a run still under way.
        /// </summary>
        private async void RunStrategy_Click(object sender, RoutedEventArgs e)
        {
            ExecutorItemViewModel executor;
            try
            {
                executor = await Strategies.CreateExecutorAsync();
            }
            catch (Exception ex)
            {
                LogController.Print("The strategy could not start: " + ex.Message);
                return;
            }

            using var stop = new CancellationTokenSource();
            async Task Run()
            {
                try
                {
                    await Task.Run(() => executor.RunAsync(stop.Token));
                    LogController.Print(executor.Name + ": " + executor.Trades.Count + " trades.");
                }
                catch (OperationCanceledException)
                {
                    LogController.Print(executor.Name + ": run stopped.");
                }
                catch (Exception ex)
                {
                    LogController.Print(executor.Name + ": run failed: " + ex.Message);
                }
            }
            var run = Run();
            new ExecutorPortfolioWindow(executor) { Owner = this }.ShowDialog();
            stop.Cancel();
            await run;
        }

        #endregion
    }
}
