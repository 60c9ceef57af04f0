using System;
using System.Collections.Generic;
using Quasania.Core.Enums;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// What a strategy and the indicators it makes share in one run: the bars of every data series
    /// (slot 0 is the primary one), the series that grow with the primary bars, the indicators in
    /// the order they are updated, and where script output goes.
    /// </summary>
    public class DataCalcContext
    {
        private readonly List<IndicatorBase> _indicators = new List<IndicatorBase>();
        private readonly List<IBarSlot> _slots = new List<IBarSlot>();

        public DataCalcContext(IScriptOutput output = null)
        {
            Output = output;
        }

        public string Name { get; set; }

        public List<BarSeries> BarSeries { get; } = new List<BarSeries>();

        /// <summary>
        /// Index of the primary bar the run is on; -1 before the first.
        /// </summary>
        public int CurrentBar => BarSeries.Count == 0 ? -1 : BarSeries[0].CurrentBar;

        public double TickSize { get; set; }

        public IScriptOutput Output { get; set; }

        /// <summary>
        /// The state scripts made in this context are in while bars are processed (Historical in a
        /// backtest); an indicator made during the run is brought to it.
        /// </summary>
        public State RunState { get; internal set; } = State.Undefined;

        /// <summary>
        /// Indicators in update order: an indicator comes after the ones it made while it was set
        /// up.
        /// </summary>
        public IReadOnlyList<IndicatorBase> Indicators => _indicators;

        /// <summary>
        /// Makes an indicator of the given type with its default values, bound to this context
        /// (used by series pickers; the strategy's indicator factories set parameters too).
        /// </summary>
        public object CreateIndicator(Type type)
        {
            IndicatorBase indicator = (IndicatorBase)Activator.CreateInstance(type);
            indicator.SetDataCalcContext(this);
            indicator.ChangeState(State.Created);
            indicator.ChangeState(State.SetDefaults);
            return indicator;
        }

        internal void AddIndicator(IndicatorBase indicator)
        {
            _indicators.Add(indicator);
        }

        /// <summary>
        /// Registers a series to grow with the primary bars; one added during the run gets empty
        /// slots for the bars already processed.
        /// </summary>
        internal void AddSlot(IBarSlot slot)
        {
            if (_slots.Contains(slot))
            {
                return;
            }

            while (slot.Count < CurrentBar + 1)
            {
                slot.AddSlot();
            }

            _slots.Add(slot);
        }

        /// <summary>
        /// Moves the primary series to its next bar and gives every registered series a slot for it.
        /// </summary>
        internal void AdvancePrimaryBar()
        {
            BarSeries[0].AdvanceBar();

            foreach (IBarSlot slot in _slots)
            {
                slot.AddSlot();
            }
        }

        internal void Print(string message)
        {
            Output?.Print(message);
        }

        internal void ClearOutput()
        {
            Output?.Clear();
        }
    }
}
