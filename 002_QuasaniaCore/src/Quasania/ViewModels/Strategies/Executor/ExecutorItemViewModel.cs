using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quasania.Core.Classes.Exporters;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.ViewModels;

namespace Quasania.ViewModels.Strategies.Executor
{
    /// <summary>
    /// One strategy of the executor on its data series: runs it through the runner and holds the
    /// trades and statistics of the last run, which it exports to a CSV file.
    /// </summary>
    public class ExecutorItemViewModel : ViewModelBase
    {
        private readonly StrategyRunner _runner;
        private readonly Action<StrategyBase> _setParameters;
        private bool _isRunning;
        private StrategyRunResult _result;
        private double _exportProgress;
        private CancellationTokenSource _export;

        /// <param name="setParameters">Sets the user's parameters after the run's SetDefaults.</param>
        public ExecutorItemViewModel(StrategyBase strategy, DataSeriesParams dataSeriesParams, StrategyRunner runner, Action<StrategyBase> setParameters = null)
        {
            Strategy = strategy;
            DataSeriesParams = dataSeriesParams;
            _runner = runner;
            _setParameters = setParameters;
        }

        public StrategyBase Strategy { get; }

        public DataSeriesParams DataSeriesParams { get; }

        public string Name => Strategy.Name;

        public bool IsRunning
        {
            get => _isRunning;
            private set
            {
                _isRunning = value;
                OnPropertyChanged();
            }
        }

        public StrategyRunResult Result
        {
            get => _result;
            private set
            {
                _result = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(Trades));
                OnPropertyChanged(nameof(Statistics));
            }
        }

        public List<ITrade> Trades => _result?.Trades;

        public Dictionary<AnalyticalFeature, object> Statistics => _result?.Statistics;

        /// <summary>
        /// The share of the trades written by the export under way, 0 to 1.
        /// </summary>
        public double ExportProgress
        {
            get => _exportProgress;
            private set
            {
                _exportProgress = value;
                OnPropertyChanged();
            }
        }

        public bool IsExporting => _export != null;

        public async Task RunAsync(CancellationToken cancellationToken = default)
        {
            IsRunning = true;
            try
            {
                Result = await _runner.RunAsync(Strategy, DataSeriesParams, _setParameters, cancellationToken);
            }
            finally
            {
                IsRunning = false;
            }
        }

        /// <summary>
        /// Writes the trades of the last run to a CSV file through the CSV exporter. CancelExport
        /// stops it at the next trade and deletes the part written; false then.
        /// </summary>
        public async Task<bool> ExportTradesAsync(string file)
        {
            CancellationTokenSource export = new CancellationTokenSource();
            _export = export;
            ExportProgress = 0;
            OnPropertyChanged(nameof(IsExporting));
            try
            {
                return await Exporter<CsvExportMechanism>.BeginExportAsync(GetTradesData(Trades), file, progress =>
                {
                    export.Token.ThrowIfCancellationRequested();
                    ExportProgress = progress;
                }, export);
            }
            catch (OperationCanceledException)
            {
                File.Delete(file);
                return false;
            }
            finally
            {
                _export = null;
                OnPropertyChanged(nameof(IsExporting));
            }
        }

        public void CancelExport()
        {
            _export?.Cancel();
        }

        /// <summary>
        /// One row per trade, in the order they closed.
        /// </summary>
        public static DataObject GetTradesData(IEnumerable<ITrade> trades)
        {
            return new DataObject
            {
                Columns = new List<string> { "Number", "Position", "Entry time", "Entry price", "Entry quantity", "Entry name", "Exit time",
                                             "Exit price", "Exit quantity", "Exit name", "Profit", "Commission", "MAE", "MFE", "Cum. profit" },
                Rows = (trades ?? Enumerable.Empty<ITrade>())
                    .Select(t => new object[] { t.TradeNumber, t.MarketPosition, t.EntryTime, t.EntryPrice, t.EntryQuantity, t.EntryName, t.ExitTime,
                                                t.ExitPrice, t.ExitQuantity, t.ExitName, t.Profit, t.Commission, t.Mae, t.Mfe, t.CumProfit })
                    .ToList()
            };
        }
    }
}
