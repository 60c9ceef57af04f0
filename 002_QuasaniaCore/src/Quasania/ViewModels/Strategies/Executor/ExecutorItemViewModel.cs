using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.ViewModels;

namespace Quasania.ViewModels.Strategies.Executor
{
    /// <summary>
    /// One strategy of the executor on its data series: runs it through the runner and holds the
    /// trades and statistics of the last run.
    /// </summary>
    public class ExecutorItemViewModel : ViewModelBase
    {
        private readonly StrategyRunner _runner;
        private bool _isRunning;
        private StrategyRunResult _result;

        public ExecutorItemViewModel(StrategyBase strategy, DataSeriesParams dataSeriesParams, StrategyRunner runner)
        {
            Strategy = strategy;
            DataSeriesParams = dataSeriesParams;
            _runner = runner;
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

        public async Task RunAsync(CancellationToken cancellationToken = default)
        {
            IsRunning = true;
            try
            {
                Result = await _runner.RunAsync(Strategy, DataSeriesParams, null, cancellationToken);
            }
            finally
            {
                IsRunning = false;
            }
        }
    }
}
