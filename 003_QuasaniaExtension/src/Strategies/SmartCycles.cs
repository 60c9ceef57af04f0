/*
 * Trading strategy that decides entries and exits on each bar from an adaptive cycle oscillator,
 * its lead line, a cycle window state series and an adaptive HMA on price. OnStateChanged fills in
 * defaults first, then at Configure resets runtime state, builds the two indicators and computes
 * the warm-up bar count. After warm-up, OnBarUpdate combines instant cross signals with continuous
 * filters, enters when flat, and exits or reverses when in a position. Fills come back through
 * OnOrderUpdate or OnExecutionUpdate into RouteFill, which matches orders by name to update
 * position flags and place or cancel a protective stop. Previous-bar filter results kept in fields
 * let filter-only setups act only on the bar a condition changes.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Quasania.Chart.Interfaces;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Extension.Indicators;

namespace Quasania.Extension.Strategies
{
    /// <summary>
    /// Per-run state lives in the fields below and is cleared by ResetRuntimeFields at Configure.
    /// The three order fields hold only orders placed through the entry, exit and stop helpers, and
    /// CancelWorking uses them to clear working orders before a new market order.
    /// </summary>
    public class SmartCycles : StrategyExtension
    {
        // -------------------- UI constants --------------------
        private const string SystemVersion = " V1.0";
        private const string StrategyName = "Smart Cycles";
        /// <summary>
        /// SetDefaults parses this with new Guid, so it must stay a valid GUID string or
        /// SetDefaults throws.
        /// </summary>
        private const string StrategyGuid = "9E7C7B8D-7E2C-4E2D-AC1E-5B9E5C0D5F77";

        /// <summary>
        /// Category names attached to the input properties below through the Category attribute.
        /// </summary>
        private const string IndParams         = "1| Indicator Parameters";
        private const string EntryParams       = "2| Entry Parameters";
        private const string SignalParams      = "3| Instant Signals";
        private const string FilterParams      = "4| Continuous Filters";
        private const string ExitSignalParams  = "5| Exit Instant Signals";
        private const string ExitFilterParams  = "6| Exit Continuous Filters";
        private const string RiskParams        = "7| Risk / Exits";

        /// <summary>
        /// These names are also routing keys: RouteFill compares a filled order's Name against
        /// them, so renaming one changes which fills count as entries or exits. The two stop names
        /// match no RouteFill branch, so a stop fill changes no flag there; UpdatePositionFlags
        /// reads the flat position on the next ready bar.
        /// </summary>
        private const string EnterLongName = "Enter Long";
        private const string EnterShortName = "Enter Short";
        private const string ExitLongName  = "Exit Long";
        private const string ExitShortName = "Exit Short";
        private const string StopLongName  = "Stop Long (MaxBase)";
        private const string StopShortName = "Stop Short (MaxBase)";

        /// <summary>
        /// Upper bound used by the Range attribute on MaxBaseLoss.
        /// </summary>
        private const double MaxUsdtAmount = 1e6;

        // -------------------- Runtime fields --------------------
        private int _barsNeeded;
        /// <summary>
        /// Added into _barsNeeded at Configure; the signal helpers still read the fixed indexes 0
        /// and 1.
        /// </summary>
        private const int _signalLag = 1;

        /// <summary>
        /// Filter results from the previous processed bar, used to find the bar on which a filter
        /// first becomes true (entries) or changes (filter-only exits). All start false after
        /// ResetRuntimeFields.
        /// </summary>
        private bool _prevAllowLong;
        private bool _prevAllowShort;
        private bool _prevExitKeepLong;
        private bool _prevExitKeepShort;

        private HmaCycleOscillatorAdaptive _osc;
        private HmaCycleAdaptiveOnPrice _hma;

        /// <summary>
        /// Output series taken from the two indicators in AddIndicators. Index 0 is the current bar
        /// and index 1 the bar before, which is how the cross helpers detect a change between bars.
        /// </summary>
        private Series<double> _sine;
        private Series<double> _lead;
        private Series<double> _window;
        private Series<double> _hmaLine;

        /// <summary>
        /// _posSide is +1 long, -1 short, 0 flat. Both fields are rebuilt from LastPosition at the
        /// start of every ready bar and are also set by RouteFill when a named fill arrives.
        /// </summary>
        private bool _inPosition;
        private int _posSide;

        /// <summary>
        /// Cleared to null by CancelWorking and by the stop-replacement paths; the reverse helpers
        /// do not store the orders they submit here.
        /// </summary>
        private Order _entryOrder;
        private Order _exitOrder;
        private Order _stopOrder;

        // -------------------- Inputs: Indicator Parameters --------------------
        [QuasaniaProperty]
        [Category(IndParams)]
        [Range(6, 200)]
        [Display(Name = "Min Cycle", Order = 0)]
        public int MinCycle { get; set; }

        /// <summary>
        /// Nothing here checks MaxCycle against MinCycle; both values go unchanged to both
        /// indicators.
        /// </summary>
        [QuasaniaProperty]
        [Category(IndParams)]
        [Range(6, 300)]
        [Display(Name = "Max Cycle", Order = 1)]
        public int MaxCycle { get; set; }

        [QuasaniaProperty]
        [Category(IndParams)]
        [Range(1, 20)]
        [Display(Name = "PreSmooth WMA", Order = 2)]
        public int PreSmooth { get; set; }

        /// <summary>
        /// Passed only to the oscillator indicator, not to the HMA indicator.
        /// </summary>
        [QuasaniaProperty]
        [Category(IndParams)]
        [Range(0.0, 1.0)]
        [Display(Name = "Entry Window Fraction", Order = 3)]
        public double EntryWindowFraction { get; set; }

        /// <summary>
        /// Passed only to the HMA indicator in place of the oscillator's window fraction.
        /// </summary>
        [QuasaniaProperty]
        [Category(IndParams)]
        [Range(0.5, 3.0)]
        [Display(Name = "Adaptive HMA Length Multiplier (k)", Order = 4,
                 Description = "HMA length = round(k * dominant period)")]
        public double HmaLengthMultiplier { get; set; }

        // -------------------- Inputs: Entry Parameters --------------------
        [QuasaniaProperty]
        [Category(EntryParams)]
        [Display(Name = "Position Size", Order = 10)]
        public double PosSize { get; set; }

        /// <summary>
        /// Any gives true when at least one enabled component is true. All gives true only when
        /// every enabled component is true and at least one is enabled, because AllTrue returns
        /// false on an empty list.
        /// </summary>
        public enum SignalCombineMode { Any, All }

        /// <summary>
        /// Applies to the entry instant signals only; exit signals use CombineExitSignals.
        /// </summary>
        [QuasaniaProperty]
        [Category(EntryParams)]
        [Display(Name = "Combine Instant Signals", Order = 11)]
        public SignalCombineMode CombineSignals { get; set; }

        // -------------------- Inputs: Instant Signals --------------------
        [QuasaniaProperty]
        [Category(SignalParams)]
        [Display(Name = "Zero Line Cross", Order = 20)]
        public bool UseSigZeroCross { get; set; }

        [QuasaniaProperty]
        [Category(SignalParams)]
        [Display(Name = "Cycle Window Turns (green/red)", Order = 21)]
        public bool UseSigWindowTurn { get; set; }

        [QuasaniaProperty]
        [Category(SignalParams)]
        [Display(Name = "CycleOsc ↔ LeadLine Cross", Order = 22)]
        public bool UseSigLeadCross { get; set; }

        [QuasaniaProperty]
        [Category(SignalParams)]
        [Display(Name = "Price ↔ Adaptive HMA Cross", Order = 23)]
        public bool UseSigPriceHmaCross { get; set; }

        // -------------------- Inputs: Continuous Filters --------------------
        [QuasaniaProperty]
        [Category(FilterParams)]
        [Display(Name = "Filter: Zero Line (CycleOsc above/below 0)", Order = 30)]
        public bool UseFiltZeroLine { get; set; }

        /// <summary>
        /// Reads the window series by sign: above 0 allows longs, below 0 allows shorts, and
        /// exactly 0 allows neither.
        /// </summary>
        [QuasaniaProperty]
        [Category(FilterParams)]
        [Display(Name = "Filter: Cycle Window (+1/-1)", Order = 31)]
        public bool UseFiltWindow { get; set; }

        [QuasaniaProperty]
        [Category(FilterParams)]
        [Display(Name = "Filter: CycleOsc vs LeadLine (position)", Order = 32)]
        public bool UseFiltLeadPos { get; set; }

        [QuasaniaProperty]
        [Category(FilterParams)]
        [Display(Name = "Filter: Price vs Adaptive HMA (position)", Order = 33)]
        public bool UseFiltPriceHma { get; set; }

        // -------------------- Inputs: Exit Instant Signals --------------------
        [QuasaniaProperty]
        [Category(ExitSignalParams)]
        [Display(Name = "Combine Exit Instant Signals", Order = 100)]
        public SignalCombineMode CombineExitSignals { get; set; }

        /// <summary>
        /// When any of the four exit signal switches below is on, OnBarUpdate decides exits only
        /// from instant exit signals and the exit filters no longer trigger exits.
        /// </summary>
        [QuasaniaProperty]
        [Category(ExitSignalParams)]
        [Display(Name = "Zero Line Cross (exit)", Order = 101)]
        public bool UseExitSigZeroCross { get; set; }

        [QuasaniaProperty]
        [Category(ExitSignalParams)]
        [Display(Name = "Cycle Window Turns (exit)", Order = 102)]
        public bool UseExitSigWindowTurn { get; set; }

        [QuasaniaProperty]
        [Category(ExitSignalParams)]
        [Display(Name = "CycleOsc ↔ LeadLine Cross (exit)", Order = 103)]
        public bool UseExitSigLeadCross { get; set; }

        [QuasaniaProperty]
        [Category(ExitSignalParams)]
        [Display(Name = "Price ↔ Adaptive HMA Cross (exit)", Order = 104)]
        public bool UseExitSigPriceHmaCross { get; set; }

        // -------------------- Inputs: Exit Continuous Filters --------------------
        [QuasaniaProperty]
        [Category(ExitFilterParams)]
        [Display(Name = "Filter: Zero Line (exit)", Order = 110)]
        public bool UseExitFiltZeroLine { get; set; }

        /// <summary>
        /// Exit filters describe when a position may be kept; in filter-only exit mode a long exits
        /// on the bar its keep condition turns from true to false.
        /// </summary>
        [QuasaniaProperty]
        [Category(ExitFilterParams)]
        [Display(Name = "Filter: Cycle Window (exit)", Order = 111)]
        public bool UseExitFiltWindow { get; set; }

        [QuasaniaProperty]
        [Category(ExitFilterParams)]
        [Display(Name = "Filter: CycleOsc vs LeadLine (exit)", Order = 112)]
        public bool UseExitFiltLeadPos { get; set; }

        [QuasaniaProperty]
        [Category(ExitFilterParams)]
        [Display(Name = "Filter: Price vs Adaptive HMA (exit)", Order = 113)]
        public bool UseExitFiltPriceHma { get; set; }

        // -------------------- Inputs: Risk / Exits --------------------
        [QuasaniaProperty]
        [Category(RiskParams)]
        [Display(Name = "Enable Stop: Max Loss in Base", Order = 200,
                 Description = "If enabled, place a protective stop to cap loss in base currency (e.g., USDT).")]
        public bool EnableMaxBaseStop { get; set; }

        /// <summary>
        /// At 0 TryEnsureProtectiveStop returns early, so no stop is placed even when
        /// EnableMaxBaseStop is on.
        /// </summary>
        [QuasaniaProperty]
        [Category(RiskParams)]
        [Range(0.0, MaxUsdtAmount)]
        [Display(Name = "Max Loss (Base Currency)", Order = 201,
                 Description = "Maximum allowed loss in base currency (e.g., 50 = 50 USDT).")]
        public double MaxBaseLoss { get; set; }

        // -------------------- Lifecycle --------------------
        public override void OnStateChanged()
        {
            // SetDefaults runs before the user's inputs are applied, so only default values are
            // assigned here.
            if (State == State.SetDefaults)
            {
                SetDefaults();
                SetParameters();
            }
            else if (State == State.Configure)
            {
                // Configure runs with the final input values, so the indicators are built with
                // them; the reset clears state left from an earlier run before bars arrive.
                ResetRuntimeFields();
                ClearDebug();
                AddIndicators();

                // Example: PreSmooth 4 gives preBars max(11, 11) = 11 and _barsNeeded 11 + 1 + 2 =
                // 14; PreSmooth 10 gives max(11, 17) = 17 and _barsNeeded 20.
                int preBars = Math.Max(11, PreSmooth + 7);
                _barsNeeded = preBars + _signalLag + 2;
            }
        }

        private void SetDefaults()
        {
            IsAutoscale = true;
            // With the constants above this yields "Smart Cycles V1.0".
            Name = StrategyName + SystemVersion;
            Guid = new Guid(StrategyGuid);
            Version = SystemVersion;
            LastPosition.MarketPosition = MarketPosition.Flat;
        }

        private void SetParameters()
        {
            // Traced defaults: with only the zero-cross signal on, combined with All, and only the
            // window filter on, a long entry needs the oscillator to cross above 0 on a bar where
            // the window is above 0, and a short the mirror.
            MinCycle     = 10;
            MaxCycle     = 48;
            PreSmooth    = 4;
            EntryWindowFraction = 0.50;
            HmaLengthMultiplier = 1.6;

            PosSize = 1.0;

            CombineSignals = SignalCombineMode.All;

            UseSigZeroCross     = true;
            UseSigWindowTurn    = false;
            UseSigLeadCross     = false;
            UseSigPriceHmaCross = false;

            UseFiltZeroLine = false;
            UseFiltWindow   = true;
            UseFiltLeadPos  = false;
            UseFiltPriceHma = false;

            CombineExitSignals = SignalCombineMode.All;

            UseExitSigZeroCross     = true;
            UseExitSigWindowTurn    = false;
            UseExitSigLeadCross     = false;
            UseExitSigPriceHmaCross = false;

            UseExitFiltZeroLine = false;
            UseExitFiltWindow   = true;
            UseExitFiltLeadPos  = false;
            UseExitFiltPriceHma = false;

            // The stop is on by default with a 5000 base-currency loss cap.
            EnableMaxBaseStop = true;
            MaxBaseLoss       = 5000.0;
        }

        private void AddIndicators()
        {
            // Both indicators read the same Input series and cycle bounds; they differ only in the
            // fifth argument.
            _osc = HmaCycleOscillatorAdaptive(Input, MinCycle, MaxCycle, PreSmooth, EntryWindowFraction, null);
            _hma = HmaCycleAdaptiveOnPrice(Input, MinCycle, MaxCycle, PreSmooth, HmaLengthMultiplier, null);

            _sine    = _osc.CycleOsc;
            _lead    = _osc.LeadSine;
            _window  = _osc.CycleWindowState;
            _hmaLine = _hma.AdaptiveHMA;
        }

        private void ResetRuntimeFields()
        {
            // Runs at Configure so a new run does not inherit position flags, order handles or
            // previous filter states.
            _inPosition = false;
            _posSide    = 0;
            _entryOrder = _exitOrder = null;
            _stopOrder  = null;

            _prevAllowLong = false;
            _prevAllowShort = false;
            _prevExitKeepLong = false;
            _prevExitKeepShort = false;
        }

        // ====================================================================
        //  OnBarUpdate — strategy logic.
        // ====================================================================
        public override void OnBarUpdate()
        {
            // Skipped bars return before any previous-state field is written, so edge detection
            // starts from the first ready bar.
            if (!ReadyForSignals()) return;

            // Position flags come from LastPosition each bar, replacing anything RouteFill set in
            // between.
            UpdatePositionFlags();

            // --- instant signals ---
            bool instantLong  = ComputeInstantLongSignal();
            bool instantShort = ComputeInstantShortSignal();

            // --- continuous filters ---
            bool allowLong  = ComputeContinuousLongFilters();
            bool allowShort = ComputeContinuousShortFilters();

            // Chooses the entry mode: if any instant signal is enabled, entries need an instant
            // signal plus filters; otherwise they fire on the bar a filter first becomes true.
            bool hasInstant = HasAnyInstantSignals();

            // Example: allowLong false on the previous bar and true now gives allowLongFirst true;
            // true on both bars gives false.
            bool allowLongFirst  = allowLong  && !_prevAllowLong;
            bool allowShortFirst = allowShort && !_prevAllowShort;

            // ----------------- entry -----------------
            if (!_inPosition)
            {
                if (hasInstant)
                {
                    // A side enters only if its signal and filter agree and the other side does
                    // not also qualify; when both qualify on the same bar, no order is placed.
                    if (instantLong && allowLong && !(instantShort && allowShort))
                        EnterLongMarket();
                    else if (instantShort && allowShort && !(instantLong && allowLong))
                        EnterShortMarket();
                }
                else
                {
                    // Filter-only entry. With every filter off both filters stay true, so both are
                    // first on the first ready bar and neither is first afterwards, and no entry
                    // occurs.
                    if (allowLongFirst && !allowShortFirst)
                        EnterLongMarket();
                    else if (allowShortFirst && !allowLongFirst)
                        EnterShortMarket();
                }

                // Only the entry filter states are stored while flat; the exit-keep states keep
                // their values from the last bar in a position.
                _prevAllowLong = allowLong;
                _prevAllowShort = allowShort;
                return;
            }

            // ----------------- exit -----------------
            bool exitKeepLong  = ComputeExitKeepLongFilters();
            bool exitKeepShort = ComputeExitKeepShortFilters();

            bool exitLongAction = false;
            bool exitShortAction = false;

            // Instant-exit mode tests only the side actually held, so a short never runs the long
            // exit check.
            if (HasAnyInstantExitSignals())
            {
                exitLongAction  = _posSide > 0 && ComputeInstantExitFromLong();
                exitShortAction = _posSide < 0 && ComputeInstantExitFromShort();
            }
            else
            {
                if (_posSide > 0)
                {
                    // A long exits when the long keep condition drops from true to false, or when
                    // the short keep condition rises from false to true.
                    bool firstInst = _prevExitKeepLong && !exitKeepLong;
                    bool firstC    = !_prevExitKeepShort && exitKeepShort;
                    exitLongAction = firstInst || firstC;
                }
                else
                {
                    // Mirror of the long case for a short position.
                    bool firstInst = _prevExitKeepShort && !exitKeepShort;
                    bool firstC    = !_prevExitKeepLong && exitKeepLong;
                    exitShortAction = firstInst || firstC;
                }
            }

            // When the exit bar also meets the opposite entry rule, the position is reversed
            // instead of just closed.
            if (_posSide < 0 && exitShortAction)
            {
                bool longCond = hasInstant
                    ? (instantLong && allowLong && !(instantShort && allowShort))
                    : allowLongFirst;
                // The reverse path stores all four previous states itself because it returns
                // before the shared update at the end.
                if (longCond)
                {
                    ReverseShortToLong();
                    _prevExitKeepLong = exitKeepLong;
                    _prevExitKeepShort = exitKeepShort;
                    _prevAllowLong = allowLong;
                    _prevAllowShort = allowShort;
                    return;
                }
                // No qualifying opposite entry, so the short is only closed.
                ExitShortMarket();
            }
            else if (_posSide > 0 && exitLongAction)
            {
                bool shortCond = hasInstant
                    ? (instantShort && allowShort && !(instantLong && allowLong))
                    : allowShortFirst;
                if (shortCond)
                {
                    ReverseLongToShort();
                    _prevExitKeepLong = exitKeepLong;
                    _prevExitKeepShort = exitKeepShort;
                    _prevAllowLong = allowLong;
                    _prevAllowShort = allowShort;
                    return;
                }
                ExitLongMarket();
            }

            // Stored on every in-position bar, including bars with no exit, so the next bar
            // compares against this one.
            _prevExitKeepLong = exitKeepLong;
            _prevExitKeepShort = exitKeepShort;
            _prevAllowLong = allowLong;
            _prevAllowShort = allowShort;
        }

        private bool ReadyForSignals()
        {
            // The cross helpers read index 1, so the warm-up count and the NaN checks on the
            // previous bar keep them from reading undefined values.
            if (CurrentBar < _barsNeeded) return false;
            if (double.IsNaN(_sine[1]) || double.IsNaN(_lead[1])) return false;
            if (double.IsNaN(_hmaLine[1])) return false;
            return true;
        }

        private void UpdatePositionFlags()
        {
            // Any non-flat position other than Long is treated as short.
            _inPosition = LastPosition.MarketPosition != MarketPosition.Flat;
            _posSide = _inPosition ? (LastPosition.MarketPosition == MarketPosition.Long ? 1 : -1) : 0;
        }

        // -------------------- Order entry helpers --------------------
        private void EnterLongMarket()
        {
            // Cancels any working stop as well, so a new entry starts without an old stop.
            CancelWorking();
            _entryOrder = SubmitOrder(0, OrderAction.Buy, OrderType.Market, PosSize, 0, 0,
                "", EnterLongName, null, default(QntType), null);
        }

        private void EnterShortMarket()
        {
            CancelWorking();
            _entryOrder = SubmitOrder(0, OrderAction.SellShort, OrderType.Market, PosSize, 0, 0,
                "", EnterShortName, null, default(QntType), null);
        }

        private void ExitLongMarket()
        {
            CancelWorking();
            // Closes the full LastPosition quantity, which may differ from PosSize.
            _exitOrder = SubmitOrder(0, OrderAction.Sell, OrderType.Market, LastPosition.Quantity, 0, 0,
                "", ExitLongName, null, default(QntType), null);
        }

        private void ExitShortMarket()
        {
            CancelWorking();
            _exitOrder = SubmitOrder(0, OrderAction.BuyToCover, OrderType.Market, LastPosition.Quantity, 0, 0,
                "", ExitShortName, null, default(QntType), null);
        }

        private void CancelWorking()
        {
            // Each order is cancelled only if a handle is held; all three handles are then set to
            // null together.
            if (_entryOrder != null) CancelOrder(_entryOrder, false);
            if (_exitOrder != null)  CancelOrder(_exitOrder, false);
            if (_stopOrder != null)  CancelOrder(_stopOrder, false);
            _entryOrder = _exitOrder = _stopOrder = null;
        }

        // -------------------- Instant signal computation --------------------
        private bool ComputeInstantLongSignal()
        {
            // Only enabled signals add a component, so the list length equals the number of
            // enabled switches, from 0 to 4.
            var components = new List<bool>();
            if (UseSigZeroCross)      components.Add(CrossAboveZero(_sine));
            if (UseSigWindowTurn)     components.Add(TurnsGreen(_window));
            if (UseSigLeadCross)      components.Add(CrossAbove(_sine, _lead));
            if (UseSigPriceHmaCross)  components.Add(CrossAbove(Close, _hmaLine));

            return CombineSignals == SignalCombineMode.All
                ? AllTrue(components)
                : AnyTrue(components);
        }

        private bool ComputeInstantShortSignal()
        {
            var components = new List<bool>();
            if (UseSigZeroCross)      components.Add(CrossBelowZero(_sine));
            if (UseSigWindowTurn)     components.Add(TurnsRed(_window));
            if (UseSigLeadCross)      components.Add(CrossBelow(_sine, _lead));
            if (UseSigPriceHmaCross)  components.Add(CrossBelow(Close, _hmaLine));

            return CombineSignals == SignalCombineMode.All
                ? AllTrue(components)
                : AnyTrue(components);
        }

        private bool ComputeContinuousLongFilters()
        {
            bool res = true;
            // Starts true and ANDs in each enabled condition, so with no filters enabled the
            // result is true for both sides.
            if (UseFiltZeroLine) res &= (_sine[0] > 0);
            if (UseFiltWindow)   res &= (_window[0] > 0);
            if (UseFiltLeadPos)  res &= (_sine[0] > _lead[0]);
            if (UseFiltPriceHma) res &= (Close[0] > _hmaLine[0]);
            return res;
        }

        private bool ComputeContinuousShortFilters()
        {
            bool res = true;
            if (UseFiltZeroLine) res &= (_sine[0] < 0);
            if (UseFiltWindow)   res &= (_window[0] < 0);
            if (UseFiltLeadPos)  res &= (_sine[0] < _lead[0]);
            if (UseFiltPriceHma) res &= (Close[0] < _hmaLine[0]);
            return res;
        }

        // -------------------- Exit computation --------------------
        private bool ComputeInstantExitFromLong()
        {
            // Exiting a long uses the short-side crosses: oscillator below zero, window turning
            // red, oscillator below lead, close below HMA.
            var components = new List<bool>();
            if (UseExitSigZeroCross)      components.Add(CrossBelowZero(_sine));
            if (UseExitSigWindowTurn)     components.Add(TurnsRed(_window));
            if (UseExitSigLeadCross)      components.Add(CrossBelow(_sine, _lead));
            if (UseExitSigPriceHmaCross)  components.Add(CrossBelow(Close, _hmaLine));

            return CombineExitSignals == SignalCombineMode.All
                ? AllTrue(components)
                : AnyTrue(components);
        }

        private bool ComputeInstantExitFromShort()
        {
            var components = new List<bool>();
            if (UseExitSigZeroCross)      components.Add(CrossAboveZero(_sine));
            if (UseExitSigWindowTurn)     components.Add(TurnsGreen(_window));
            if (UseExitSigLeadCross)      components.Add(CrossAbove(_sine, _lead));
            if (UseExitSigPriceHmaCross)  components.Add(CrossAbove(Close, _hmaLine));

            return CombineExitSignals == SignalCombineMode.All
                ? AllTrue(components)
                : AnyTrue(components);
        }

        /// <summary>
        /// Switches OnBarUpdate between instant-exit mode and filter-only exit mode.
        /// </summary>
        private bool HasAnyInstantExitSignals()
        {
            return UseExitSigZeroCross
                || UseExitSigWindowTurn
                || UseExitSigLeadCross
                || UseExitSigPriceHmaCross;
        }

        private bool ComputeExitKeepLongFilters()
        {
            bool res = true;
            // Same comparisons as the entry filters but with the exit switches, so entry and exit
            // can use different filters.
            if (UseExitFiltZeroLine) res &= (_sine[0] > 0);
            if (UseExitFiltWindow)   res &= (_window[0] > 0);
            if (UseExitFiltLeadPos)  res &= (_sine[0] > _lead[0]);
            if (UseExitFiltPriceHma) res &= (Close[0] > _hmaLine[0]);
            return res;
        }

        private bool ComputeExitKeepShortFilters()
        {
            bool res = true;
            if (UseExitFiltZeroLine) res &= (_sine[0] < 0);
            if (UseExitFiltWindow)   res &= (_window[0] < 0);
            if (UseExitFiltLeadPos)  res &= (_sine[0] < _lead[0]);
            if (UseExitFiltPriceHma) res &= (Close[0] < _hmaLine[0]);
            return res;
        }

        // -------------------- predicate helpers --------------------
        private bool CrossAbove(ISeries<double> a, ISeries<double> b)
        {
            // Needs the previous bar at or below and the current bar strictly above. Example: a
            // 1.0 and b 1.0 on the previous bar, then a 1.2 and b 1.1 gives true; 1.2 over 1.1 on
            // both bars gives false.
            return a[0] > b[0] && a[1] <= b[1];
        }

        private bool CrossBelow(ISeries<double> a, ISeries<double> b)
        {
            return a[0] < b[0] && a[1] >= b[1];
        }

        private bool CrossAboveZero(ISeries<double> s)
        {
            // Zero on the previous bar counts as the starting side, so a move from 0 to a positive
            // value is a cross.
            return s[0] > 0 && s[1] <= 0;
        }

        private bool CrossBelowZero(ISeries<double> s)
        {
            return s[0] < 0 && s[1] >= 0;
        }

        private bool TurnsGreen(ISeries<double> window)
        {
            // Same rule as CrossAboveZero applied to the window state: previous value at or below
            // 0, current value above 0.
            return window[0] > 0 && window[1] <= 0;
        }

        private bool TurnsRed(ISeries<double> window)
        {
            return window[0] < 0 && window[1] >= 0;
        }

        private bool AnyTrue(List<bool> xs)
        {
            // Returns false for an empty list.
            bool r = false;
            foreach (var x in xs) r |= x;
            return r;
        }

        private bool AllTrue(List<bool> xs)
        {
            // An empty list returns false, so combine mode All with no enabled components never
            // signals.
            foreach (var x in xs) if (!x) return false;
            return xs.Count > 0;
        }

        private bool HasAnyInstantSignals()
        {
            return UseSigZeroCross
                || UseSigWindowTurn
                || UseSigLeadCross
                || UseSigPriceHmaCross;
        }

        // ====================================================================
        //  Order/execution routing.
        // ====================================================================
        public override void OnOrderUpdate(Order order)
        {
            // Fills are routed here only in the Realtime state and in OnExecutionUpdate only in
            // the Historical state, so a fill seen by both callbacks in one state is routed once.
            if (order.OrderState != OrderState.Filled) return;

            if (State == State.Realtime) RouteFill(order);
        }

        public override void OnExecutionUpdate(Order order)
        {
            if (order.OrderState != OrderState.Filled) return;

            if (State == State.Historical) RouteFill(order);
        }

        private void RouteFill(Order order)
        {
            // Dispatch is by order name only; the reverse helpers reuse these names, so their
            // fills update flags and place stops the same way.
            if (order.Name == EnterLongName)
            {
                _inPosition = true;
                _posSide = 1;
                TryEnsureProtectiveStop();
            }
            else if (order.Name == EnterShortName)
            {
                _inPosition = true;
                _posSide = -1;
                TryEnsureProtectiveStop();
            }
            else if (order.Name == ExitLongName || order.Name == ExitShortName)
            {
                _inPosition = false;
                _posSide = 0;
                // Closing a position removes its stop so it cannot fire on a later position.
                if (_stopOrder != null) { CancelOrder(_stopOrder, false); _stopOrder = null; }
            }
        }

        // Cap loss in base currency by submitting a paired stop at the price
        // that would realize MaxBaseLoss, based on the average entry price.
        private void TryEnsureProtectiveStop()
        {
            // Each guard returns without placing a stop: stop disabled, non-positive cap, not in a
            // position, or no quantity.
            if (!EnableMaxBaseStop) return;
            if (MaxBaseLoss <= 0)   return;
            if (!_inPosition)       return;
            if (LastPosition.Quantity <= 0) return;

            double qty = LastPosition.Quantity;
            double avgPrice = LastPosition.AverageEntryPrice;
            if (avgPrice <= 0) return;

            // Quantity times the price distance equals MaxBaseLoss. Example: cap 50, quantity 2,
            // average price 100 gives 25 per unit, so a long stops at 75 and a short at 125.
            double lossPerUnit = MaxBaseLoss / qty;
            double triggerPrice = _posSide > 0
                ? avgPrice - lossPerUnit
                : avgPrice + lossPerUnit;
            // A long whose cap exceeds its whole entry value would give a price at or below 0, so
            // the trigger is clamped to a small positive price.
            if (triggerPrice <= 0) triggerPrice = 1e-8;

            // Any earlier stop is cancelled before a new one is placed, so at most one stop handle
            // is held.
            if (_stopOrder != null) { CancelOrder(_stopOrder, false); _stopOrder = null; }

            if (_posSide > 0)
            {
                _stopOrder = SubmitOrder(0, OrderAction.Sell, OrderType.StopMarket, qty, 0, triggerPrice,
                    "", StopLongName, null, default(QntType), null);
            }
            else
            {
                _stopOrder = SubmitOrder(0, OrderAction.BuyToCover, OrderType.StopMarket, qty, 0, triggerPrice,
                    "", StopShortName, null, default(QntType), null);
            }
        }

        // Reverse: short → long. Submit market exit for short first, then a
        // market long for the same qty.
        private void ReverseShortToLong()
        {
            // The stop is removed first because the position it protects is being closed.
            if (_stopOrder != null) { CancelOrder(_stopOrder, false); _stopOrder = null; }

            // Reuses the current position size for the new side, not PosSize; with no quantity
            // nothing is submitted.
            double qty = Math.Max(0, LastPosition.Quantity);
            if (qty <= 0) return;

            // Exit is submitted before the entry; neither order is stored in the order fields, so
            // CancelWorking does not reach them.
            SubmitOrder(0, OrderAction.BuyToCover, OrderType.Market, qty, 0, 0,
                "", ExitShortName, null, default(QntType), null);

            SubmitOrder(0, OrderAction.Buy, OrderType.Market, qty, 0, 0,
                "", EnterLongName, null, default(QntType), null);
        }

        private void ReverseLongToShort()
        {
            if (_stopOrder != null) { CancelOrder(_stopOrder, false); _stopOrder = null; }

            double qty = Math.Max(0, LastPosition.Quantity);
            if (qty <= 0) return;

            // Mirror of ReverseShortToLong: sells the long, then sells short the same quantity.
            SubmitOrder(0, OrderAction.Sell, OrderType.Market, qty, 0, 0,
                "", ExitLongName, null, default(QntType), null);

            SubmitOrder(0, OrderAction.SellShort, OrderType.Market, qty, 0, 0,
                "", EnterShortName, null, default(QntType), null);
        }
    }
}
