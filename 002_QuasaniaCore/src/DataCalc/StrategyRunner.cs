using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// Runs a strategy over the bars of its data series: SetDefaults, the user's parameters,
    /// Configure (where AddDataSeries adds series), loading the bars of every series, DataLoaded
    /// and Active, then bar by bar in time order. Each primary bar is pushed to every series, the
    /// indicators are updated, the working orders are filled against it, and OnBarUpdate is called.
    /// The closed trades go to CalcStat.
    /// </summary>
    public class StrategyRunner
    {
        private readonly Func<DataSeriesParams, Task<IEnumerable<ICandle>>> _loadBars;

        /// <param name="loadBars">Gives the bars of a data series (from a connection, a file, or
        /// a test).</param>
        /// <param name="output">Where Print and ClearDebug go; the debug window when null.</param>
        public StrategyRunner(Func<DataSeriesParams, Task<IEnumerable<ICandle>>> loadBars, IScriptOutput output = null)
        {
            _loadBars = loadBars;
            Output = output ?? new DebugOutput();
        }

        public IScriptOutput Output { get; }

        /// <summary>
        /// A bar source that asks a connection for the bars of each series between two dates
        /// (GetHistoricalDataRequest, then GetHistoricalData). As with the providers' own facades, a
        /// response that is not a HistoricalDataResponse gives no bars; bars without a full set of
        /// prices are left out.
        /// </summary>
        public static Func<DataSeriesParams, Task<IEnumerable<ICandle>>> FromConnection(IDataProviderClient client, DateTime startDate, DateTime endDate)
        {
            return async dataSeriesParams =>
            {
                IRequest request = client.GetHistoricalDataRequest(dataSeriesParams, startDate, endDate);
                IResponse response = await client.GetHistoricalData(request);

                if (response is not HistoricalDataResponse historical)
                {
                    return Enumerable.Empty<ICandle>();
                }

                return historical.Candles
                    .Where(c => c.Open.HasValue && c.High.HasValue && c.Low.HasValue && c.Close.HasValue)
                    .Select(c => (ICandle)new Candle(c.Time, c.Open.Value, c.High.Value, c.Low.Value, c.Close.Value, c.Volume ?? 0, false, true))
                    .ToList();
            };
        }

        /// <summary>
        /// The state scripts are in while the bars are processed.
        /// </summary>
        public State RunState { get; set; } = State.Historical;

        public double TickSize { get; set; }

        public double StartingCapital { get; set; }

        public IEnumerable<IRiskLevel> PainLevels { get; set; }

        /// <summary>
        /// Gives the strategy a fresh context on its data series and takes it through Created and
        /// SetDefaults, so that its parameters hold their defaults; a run starts the same way.
        /// </summary>
        public DataCalcContext SetDefaults(StrategyBase strategy, DataSeriesParams dataSeriesParams)
        {
            DataCalcContext context = new DataCalcContext(Output)
            {
                Name = strategy.GetType().Name,
                TickSize = TickSize
            };
            context.BarSeries.Add(new BarSeries(dataSeriesParams));

            strategy.DataSeriesSeriesParams = dataSeriesParams;
            strategy.ResetRun();
            strategy.SetDataCalcContext(context);

            strategy.ChangeState(State.Created);
            strategy.ChangeState(State.SetDefaults);
            return context;
        }

        public async Task<StrategyRunResult> RunAsync(StrategyBase strategy, DataSeriesParams dataSeriesParams,
                                                      Action<StrategyBase> setParameters = null, CancellationToken cancellationToken = default)
        {
            DataCalcContext context = SetDefaults(strategy, dataSeriesParams);
            setParameters?.Invoke(strategy);
            strategy.ChangeState(State.Configure);

            foreach (BarSeries bars in context.BarSeries)
            {
                IEnumerable<ICandle> candles = await _loadBars(bars.DataSeriesParams) ?? Enumerable.Empty<ICandle>();
                bars.Candles.AddRange(candles.OrderBy(c => c.t));
            }

            strategy.ChangeState(State.DataLoaded);
            strategy.ChangeState(State.Active);

            context.RunState = RunState;
            foreach (IndicatorBase indicator in context.Indicators.ToList())
            {
                indicator.ChangeState(RunState);
            }

            strategy.ChangeState(RunState);

            BarSeries primary = context.BarSeries[0];
            while (primary.HasNextBar)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // The other series first move to their last bar complete when this primary bar is
                // (a bar ending at the same time included).
                DateTime primaryEnd = primary.GetBarEndTime(primary.NextBar);
                foreach (BarSeries bars in context.BarSeries.Skip(1))
                {
                    while (bars.HasNextBar && bars.GetBarEndTime(bars.NextBar) <= primaryEnd)
                    {
                        bars.AdvanceBar();
                    }
                }

                context.AdvancePrimaryBar();

                foreach (IndicatorBase indicator in context.Indicators.ToList())
                {
                    indicator.OnBarUpdate();
                }

                strategy.OrderSimulator.ProcessBar();
                strategy.OnBarUpdate();
            }

            CalcStat.CalcStat calcStat = new CalcStat.CalcStat(StartingCapital, strategy.Name);
            Dictionary<AnalyticalFeature, object> statistics = calcStat.Calc(strategy.Trades, out int painTradeIndex, PainLevels);

            return new StrategyRunResult
            {
                Strategy = strategy,
                Orders = strategy.Orders,
                Trades = strategy.Trades,
                Statistics = statistics,
                PainTradeIndex = painTradeIndex
            };
        }
    }
}
