using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Xml.Serialization;
using Quasania.Chart.Chart;
using Quasania.Chart.Classes;
using Quasania.Chart.Controls;
using Quasania.Chart.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// What strategies and indicators have in common: their state and the calls that move it, the
    /// bars of the run, script output, panes, plots and drawings. Series are indexed in bars ago.
    /// </summary>
    public class ScriptBase
    {
        private DataCalcContext _dataCalcContext;
        private ISeries<double> _input;
        private readonly List<ISeries<double>> _outputSeries = new List<ISeries<double>>();
        private readonly List<PaneControl> _panes = new List<PaneControl>();
        private List<Plot> _plots;
        private bool _hasPlots;

        #region Identity

        public string Name { get; set; }

        public string Version { get; set; }

        public Guid Guid { get; set; }

        /// <summary>
        /// Whether the price scale of the script's panes follows its plots.
        /// </summary>
        public bool IsAutoscale { get; set; }

        public ScriptOptions Options { get; set; } = new ScriptOptions();

        #endregion

        #region State

        [XmlIgnore]
        public State State { get; private set; } = State.Undefined;

        /// <summary>
        /// Called after every change of State.
        /// </summary>
        public virtual void OnStateChanged()
        {
        }

        /// <summary>
        /// Called once per primary bar, after the indicators.
        /// </summary>
        public virtual void OnBarUpdate()
        {
        }

        public virtual void OnRender(DrawingContext drawingContext)
        {
        }

        internal void ChangeState(State state)
        {
            State = state;
            OnStateChanged();
        }

        /// <summary>
        /// Forgets what an earlier run left (series, panes, plots, drawings) before a new run.
        /// </summary>
        internal virtual void ResetRun()
        {
            _outputSeries.Clear();
            _panes.Clear();
            DrawObjects.Clear();
            if (_hasPlots)
            {
                ClearPlots();
            }
        }

        // Kept apart so that a run without plots never touches the Plot type, which carries a WPF
        // colour.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearPlots()
        {
            _plots.Clear();
        }

        #endregion

        #region Context

        [XmlIgnore]
        public DataCalcContext DataCalcContext => _dataCalcContext;

        public DataCalcContext GetDataCalcContext()
        {
            return _dataCalcContext;
        }

        public void SetDataCalcContext(DataCalcContext dataCalcContext)
        {
            _dataCalcContext = dataCalcContext;
        }

        /// <summary>
        /// The chart the script is shown on; null in a backtest.
        /// </summary>
        [XmlIgnore]
        public ChartHost Chart { get; set; }

        #endregion

        #region Bars

        private BarSeries PrimaryBars => _dataCalcContext != null && _dataCalcContext.BarSeries.Count > 0 ? _dataCalcContext.BarSeries[0] : null;

        [XmlIgnore]
        public ISeries<double> Open => PrimaryBars?.Open;

        [XmlIgnore]
        public ISeries<double> High => PrimaryBars?.High;

        [XmlIgnore]
        public ISeries<double> Low => PrimaryBars?.Low;

        [XmlIgnore]
        public ISeries<double> Close => PrimaryBars?.Close;

        [XmlIgnore]
        public ISeries<System.DateTime> DateTime => PrimaryBars?.Time;

        /// <summary>
        /// The series the script computes on: the primary closes unless it was given another one.
        /// </summary>
        [XmlIgnore]
        public ISeries<double> Input
        {
            get => _input ?? Close;
            set => _input = value;
        }

        public int CurrentBar => _dataCalcContext?.CurrentBar ?? -1;

        /// <summary>
        /// Current bar of each data series, in the order they were added (0 is the primary one).
        /// </summary>
        [XmlIgnore]
        public IReadOnlyList<int> CurrentBars => _dataCalcContext.BarSeries.Select(b => b.CurrentBar).ToList();

        [XmlIgnore]
        public IReadOnlyList<ISeries<double>> Closes => _dataCalcContext.BarSeries.Select(b => (ISeries<double>)b.Close).ToList();

        [XmlIgnore]
        public IReadOnlyList<ISeries<System.DateTime>> DateTimes => _dataCalcContext.BarSeries.Select(b => (ISeries<System.DateTime>)b.Time).ToList();

        public double TickSize => _dataCalcContext?.TickSize ?? 0;

        /// <summary>
        /// Adds a data series of the same instrument with another bar size; allowed in Configure.
        /// Its bars are read through index 1, 2, ... of CurrentBars, Closes and DateTimes.
        /// </summary>
        public void AddDataSeries(DataSeriesType dataSeriesType, int dataSeriesValue)
        {
            if (State != State.Configure)
            {
                throw new InvalidOperationException("AddDataSeries can only be called in State.Configure.");
            }

            DataSeriesParams primary = PrimaryBars?.DataSeriesParams;
            DataSeriesParams dataSeriesParams = primary == null
                ? new DataSeriesParams()
                : Helpers.CloneHelper.CloneTo(primary, new DataSeriesParams());
            dataSeriesParams.DataSeriesType = dataSeriesType;
            dataSeriesParams.DataSeriesValue = dataSeriesValue;

            _dataCalcContext.BarSeries.Add(new BarSeries(dataSeriesParams));
        }

        #endregion

        #region Output series, panes and plots

        /// <summary>
        /// Makes the series grow with the primary bars; the first series added is what the
        /// script's indexer reads.
        /// </summary>
        public void AddSeries<T>(Series<T> series)
        {
            if (series is ISeries<double> doubles && !_outputSeries.Contains(doubles))
            {
                _outputSeries.Add(doubles);
            }

            _dataCalcContext?.AddSlot(series);
        }

        /// <summary>
        /// The first series given to AddSeries.
        /// </summary>
        protected ISeries<double> FirstOutputSeries => _outputSeries.Count > 0 ? _outputSeries[0] : null;

        [XmlIgnore]
        public IReadOnlyList<PaneControl> Panes => _panes;

        /// <summary>
        /// Every plot the script added, in any pane.
        /// </summary>
        [XmlIgnore]
        public List<Plot> Plots
        {
            get
            {
                _hasPlots = true;
                return _plots ??= new List<Plot>();
            }
        }

        /// <summary>
        /// A new pane of the script's own below the price pane.
        /// </summary>
        public PaneControl AddPane()
        {
            PaneControl pane = new PaneControl { Name = Name };
            _panes.Add(pane);
            return pane;
        }

        public void AddPanePlot(PaneControl pane, Plot plot)
        {
            pane.Plots.Add(plot);
            Plots.Add(plot);
        }

        /// <summary>
        /// A plot in the price pane.
        /// </summary>
        public void AddPanePlot(Plot plot)
        {
            Plots.Add(plot);
        }

        /// <summary>
        /// Lines and arrows by tag; drawing again with a tag replaces its drawing.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, DrawObject> DrawObjects { get; } = new Dictionary<string, DrawObject>();

        #endregion

        #region Output

        public void Print(string message)
        {
            _dataCalcContext?.Print(message);
        }

        public void ClearDebug()
        {
            _dataCalcContext?.ClearOutput();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Whether series1 went from at or below series2 to above it within the last lookBackPeriod
        /// bars.
        /// </summary>
        public bool CrossAbove(ISeries<double> series1, ISeries<double> series2, int lookBackPeriod = 1)
        {
            for (int barsAgo = 0; barsAgo < lookBackPeriod; barsAgo++)
            {
                if (series1[barsAgo] > series2[barsAgo] && series1[barsAgo + 1] <= series2[barsAgo + 1])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Whether series1 went from at or above series2 to below it within the last
        /// lookBackPeriod bars.
        /// </summary>
        public bool CrossBelow(ISeries<double> series1, ISeries<double> series2, int lookBackPeriod = 1)
        {
            for (int barsAgo = 0; barsAgo < lookBackPeriod; barsAgo++)
            {
                if (series1[barsAgo] < series2[barsAgo] && series1[barsAgo + 1] >= series2[barsAgo + 1])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets up an indicator this script makes, in this script's context: its defaults, then the
        /// parameters given, its input and options, then Configure, DataLoaded and Active. It is
        /// updated every bar before the scripts made after it.
        /// </summary>
        protected T AddIndicator<T>(T indicator, ISeries<double> input, ScriptOptions options, Action<T> setParameters) where T : IndicatorBase
        {
            indicator.SetDataCalcContext(_dataCalcContext);
            indicator.Parent = this is IndicatorBase own && own.Parent != null ? own.Parent : this;
            indicator.Options = options ?? new ScriptOptions();
            if (input != null)
            {
                indicator.Input = input;
            }

            indicator.ChangeState(State.Created);
            indicator.ChangeState(State.SetDefaults);
            setParameters?.Invoke(indicator);
            indicator.ChangeState(State.Configure);
            indicator.ChangeState(State.DataLoaded);
            indicator.ChangeState(State.Active);

            if (_dataCalcContext != null)
            {
                _dataCalcContext.AddIndicator(indicator);
                if (_dataCalcContext.RunState != State.Undefined)
                {
                    indicator.ChangeState(_dataCalcContext.RunState);
                }
            }

            return indicator;
        }

        #endregion
    }
}
