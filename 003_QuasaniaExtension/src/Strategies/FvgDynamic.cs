/*
 * Trades three-bar price gaps. Each bar it checks whether the current bar's low sits above the
 * high two bars back, or its high sits below that bar's low, and if the gap's size in percent is
 * within the configured bounds it makes that gap the active one, replacing any earlier gap. While
 * a gap is active, a limit or stop-market entry is placed at one of its edges, with the side set
 * by the gap's direction and by Fill or Bounce mode; Auto mode picks between the two from ADX and
 * places nothing while its enabled filters disagree or give no reading. Entry fills come back
 * through the order callbacks, which attach a target and a stop sized from the gap height and
 * linked by an OCO group; an exit fill resets the position state and retires the gap that produced
 * the trade. Each gap's bar span is kept as a window that the render pass draws as a translucent
 * box, and target and stop levels are drawn as one line segment per bar.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using Quasania.Core.Attributes;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.DataCalc;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.Market;
using Quasania.Chart;
using Quasania.Chart.Classes;
using Quasania.Custom.Indicators;
using Quasania.Custom.Indicators.Default;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
#endregion

namespace Quasania.Extension.Strategies
{
    public class FvgDynamic : StrategyExtension
    {
        #region Nested helpers/types
        /// <summary>
        /// Holds the gap that drives trading: its edges, the bar it was detected on and its
        /// direction. Active turns false once price fills the gap or its trade exits, and Dir is
        /// reset to 0 at that point.
        /// </summary>
        private class Fvg
        {
            public bool Active;
            public int StartBar;
            public int Dir;        // -1 bullish gap, +1 bearish gap
            public double Lower;
            public double Upper;
        }

        /// <summary>
        /// Bar span and price edges of one gap, kept for drawing. The window opens on detection and
        /// its EndIndex advances each bar while the gap is active. It moves into history with
        /// Completed set when the gap retires or a newer gap replaces it.
        /// </summary>
        private class FvgWindow
        {
            public int StartIndex;
            public int EndIndex;
            public int Dir;
            public double Lower;
            public double Upper;
            public bool Completed;
        }
        #endregion

        #region Constants
        /// <summary>
        /// Combined with SystemVersion to form the display name in SetDefaults.
        /// </summary>
        private const string StrategyName = "FVG Dynamics";
        private const string SystemVersion = " V1.0";
        /// <summary>
        /// Parsed into the Guid property in SetDefaults, so it must stay a valid GUID string.
        /// </summary>
        private const string StrategyGuid  = "E7C49BEB-38D7-4A30-B597-C23A7FBAA787";

        private const string FvgParams   = "FVG Settings";
        private const string EntryParams = "Entry Settings";
        private const string ExitParams  = "Exit Settings";
        private const string PlotParams  = "Plot Settings";
        private const string AutoParams  = "Filter/Auto Mode/ADX Settings";

        /// <summary>
        /// These order names are the only link between a fill and its meaning. RouteFill compares
        /// order.Name against them to decide whether a fill opened a position or closed it, so
        /// every SubmitOrder call must use exactly one of them.
        /// </summary>
        private const string EnterLongName  = "Enter Long";
        private const string EnterShortName = "Enter Short";
        private const string ExitLongName   = "Exit Long";
        private const string ExitShortName  = "Exit Short";
        private const string TargetLongName = "TP Long";
        private const string TargetShortName= "TP Short";
        private const string StopLongName   = "SL Long";
        private const string StopShortName  = "SL Short";
        #endregion

        #region Private fields
        /// <summary>
        /// The current gap. ResetRuntime replaces it with an inactive instance before any bar runs,
        /// so the rest of the code reads its fields without null checks.
        /// </summary>
        private Fvg _fvg;
        /// <summary>
        /// Drawing window for the current gap, or null between a gap's retirement and the next
        /// detection.
        /// </summary>
        private FvgWindow _activeWin = null;
        private readonly List<FvgWindow> _fvgHistory = new List<FvgWindow>(); // closed windows (history)

        /// <summary>
        /// Armed when the filters pass while the close is outside the gap and the mode's entry type
        /// is not placed at once. HandleActiveFvgBar places the deferred order on a later bar whose
        /// close is inside the gap, then disarms it.
        /// </summary>
        private bool _waitingLimitTrigger = false;

        // Position/order tracking
        private bool _inPosition = false;
        private int  _posSide = 0; // 1 long, -1 short
        /// <summary>
        /// Working entry order. A non-null value blocks a second entry in several paths, and
        /// CancelWorkingEntry both cancels the order and clears this reference.
        /// </summary>
        private Order _entryOrder;
        private Order _tpOrder, _slOrder;
        /// <summary>
        /// OCO group shared by the target and stop of one position; PlaceBrackets generates a fresh
        /// one for each bracket.
        /// </summary>
        private string _ocoGroup;
        /// <summary>
        /// Compared by reference with _fvg when an exit fills, so a newer gap detected while the
        /// trade was open survives the exit.
        /// </summary>
        private Fvg _posFvg; // gap that produced the open position

        // For drawing lines
        private double _tpPricePlot = double.NaN;
        private double _slPricePlot = double.NaN;
        /// <summary>
        /// Levels drawn on the previous bar, so each new segment starts where the last one ended;
        /// NaN means nothing was drawn there.
        /// </summary>
        private double _lastTpForDraw = double.NaN;
        private double _lastSlForDraw = double.NaN;

        // NEW: ADX/“Auto (ADX)” mode resolution
        private Indicator _adxInd;
        /// <summary>
        /// ADX values read by the filters; index 0 is the current bar and index 1 is the previous
        /// bar.
        /// </summary>
        private Series<double> _adxSeries;
        /// <summary>
        /// Mode in force for the current gap: TradeMode in the fixed modes, or the ADX-derived Fill
        /// or Bounce in Auto. DeactivateFvg resets it to TradeMode when a gap retires.
        /// </summary>
        private FvgTradeMode _resolvedTradeMode = FvgTradeMode.Fill;
        /// <summary>
        /// True while the Auto filters disagree or give no reading. No new entry is placed while it
        /// is set.
        /// </summary>
        private bool _adxConflictActive = false;

        // NEW: cached brushes for FVG rendering
        private static readonly SolidColorBrush _fillRed;
        private static readonly SolidColorBrush _fillGreen;

        /// <summary>
        /// The brushes are built once for the type at alpha 50 of 255 and then frozen, which in WPF
        /// makes them immutable so every render pass can reuse them.
        /// </summary>
        static FvgDynamic()
        {
            _fillRed = new SolidColorBrush(Color.FromArgb(50, Colors.IndianRed.R, Colors.IndianRed.G, Colors.IndianRed.B));
            _fillGreen = new SolidColorBrush(Color.FromArgb(50, Colors.ForestGreen.R, Colors.ForestGreen.G, Colors.ForestGreen.B));
            _fillRed.Freeze();
            _fillGreen.Freeze();
        }
        #endregion

        #region Inputs & Parameters
        // ---- FVG Settings ----
        [QuasaniaProperty]
        [Category(FvgParams)]
        [Range(0, 1000)]
        [Display(Name = "Min Size %", Order = 0, Description = "Minimum gap size in percent")]
        public double MinSizePct { get; set; }

        /// <summary>
        /// Both size bounds are inclusive and are compared with the gap size in percent computed in
        /// TryDetectNewFvg; a gap above MaxSizePct is ignored.
        /// </summary>
        [QuasaniaProperty]
        [Category(FvgParams)]
        [Range(0, 1000)]
        [Display(Name = "Max Size %", Order = 1, Description = "Maximum gap size in percent")]
        public double MaxSizePct { get; set; }

        // ---- Entry Settings ----
        public enum FvgEntryType { Limit, StopMarket }
        /// <summary>
        /// Fill and Bounce choose the entry edge and side. Auto picks one of the two from ADX each
        /// time ResolveModeNow runs.
        /// </summary>
        public enum FvgTradeMode { Fill, Bounce, Auto }

        [QuasaniaProperty]
        [Category(EntryParams)]
        [Display(Name = "Entry Type", Order = 10)]
        public FvgEntryType EntryType { get; set; }

        [QuasaniaProperty]
        [Category(EntryParams)]
        [Display(Name = "Trade Mode", Order = 11, 
        Description = "Auto resolves to Fill or Bounce using ADX at the moment a new FVG appears")]
        public FvgTradeMode TradeMode { get; set; }

        /// <summary>
        /// A size of 0 or less makes every entry placement method return without submitting an
        /// order.
        /// </summary>
        [QuasaniaProperty]
        [Category(EntryParams)]
        [Range(0, 1_000_000_000)]
        [Display(Name = "Position Size", Order = 12)]
        public double PosSize { get; set; }

        // ---- Exit Settings ----
        [QuasaniaProperty]
        [Category(ExitParams)]
        [Range(0, 1000)]
        [Display(Name = "Target % of FVG", Order = 20, Description = "100% = full gap height (distance from entry)")]
        public double TargetPct { get; set; }

        /// <summary>
        /// TargetPct and StopPct scale the gap height in PlaceBrackets. With the default of 100,
        /// each exit sits one full gap height from the fill price.
        /// </summary>
        [QuasaniaProperty]
        [Category(ExitParams)]
        [Range(0, 1000)]
        [Display(Name = "Stop % of FVG", Order = 21, Description = "100% = full gap height (distance from entry)")]
        public double StopPct { get; set; }

        // ---- Plot Settings ----
        [QuasaniaProperty]
        [Category(PlotParams)]
        [Display(Name = "Show FVG Zones", Order = 30)]
        public bool ShowFvgLines { get; set; }

        [QuasaniaProperty]
        [Category(PlotParams)]
        [Display(Name = "Plot TP/SL Lines", Order = 31, Description = "Draw target/stop segments on each bar")]
        public bool PlotTpSl { get; set; }

        [QuasaniaProperty]
        [Category(PlotParams)]
        [Display(Name = "Show ADX Plot", Order = 32, Description = "If ON or when Trade Mode = Auto, ADX is drawn in its own pane.")]
        public bool ShowAdxPlot { get; set; }

        // ---- NEW: Filter / ADX Settings ----
        [QuasaniaProperty]
        [Category(AutoParams)]
        [Range(2, 200)]
        [Display(Name = "ADX Period", Order = 40)]
        public int AdxPeriod { get; set; }

        [QuasaniaProperty]
        [Category(AutoParams)]
        [Display(Name = "Use ADX Threshold", Order = 41)]
        public bool UseAdxThreshold { get; set; }

        /// <summary>
        /// The comparison uses &gt;=, so an ADX value exactly at the threshold resolves to Bounce.
        /// </summary>
        [QuasaniaProperty]
        [Category(AutoParams)]
        [Range(0, 100)]
        [Display(Name = "ADX Threshold", Order = 42, Description = "ADX >= threshold ⇒ Bounce (trend), ADX < threshold ⇒ Fill (range)")]
        public double AdxThreshold { get; set; }

        /// <summary>
        /// When this is enabled together with the threshold, the two filters must agree, or Auto
        /// mode treats the bar as a conflict.
        /// </summary>
        [QuasaniaProperty]
        [Category(AutoParams)]
        [Display(Name = "Use ADX Direction", Order = 43, Description = "Rising ADX = Bounce, Falling ADX = Fill")]
        public bool UseAdxDirection { get; set; }
        #endregion

        #region Outputs
        /// <summary>
        /// Output series holding the active gap's height as a percent of the edge used in
        /// detection, or 0 when no gap is active. It is hidden from the property grid and from XML
        /// serialization.
        /// </summary>
        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
        public Series<double> FvgPct { get; set; }

        private Plot _fvgPctPlot;
        #endregion

        #region OnStateChanged
        /// <summary>
        /// The platform calls this on each state transition. At SetDefaults it sets the name,
        /// identity and parameter defaults; once data has loaded it resets per-run state, creates
        /// the output plot and builds the ADX indicator.
        /// </summary>
        public override void OnStateChanged()
        {
            if (State == State.SetDefaults)
            {
                SetDefaults();
                SetParams();
            }
            else if (State == State.DataLoaded)
            {
                // ResetRuntime runs before the bar loop so that _fvg is never null when
                // OnBarUpdate reads it.
                ResetRuntime();
                AddPlots();
                InitIndicators();
            }
        }

        private void AddPlots()
        {
            // The plot color is transparent, so the pane carries the values without showing a
            // visible line.
            _fvgPctPlot = new Plot
            {
                Thickness = 2.0,
                Color = Colors.Transparent,
                Name = "FVG % Range"
            };
            AddPanePlot(_fvgPctPlot);

            // The series is registered and bound as the plot's data source, which lets
            // HandleFvgPercentage write FvgPct[0] on every bar.
            FvgPct = new Series<double> { Name = "FVG % Range" };
            AddSeries(FvgPct);
            _fvgPctPlot.DataSource = FvgPct;
        }

        private void InitIndicators()
        {
            // Each flag reduces to ShowAdxPlot alone: when ShowAdxPlot is true the disjunction is
            // true, and when it is false the conjunction is false. The indicator is still created
            // either way, so the ADX filters keep working when its pane is hidden.
            var adxOptions = new ScriptOptions
            {
                ShowPlots = (ShowAdxPlot || TradeMode == FvgTradeMode.Auto || UseAdxThreshold || UseAdxDirection) && ShowAdxPlot,
                ShowPanes = (ShowAdxPlot || TradeMode == FvgTradeMode.Auto || UseAdxThreshold || UseAdxDirection) && ShowAdxPlot
            };
            // ADX is built on the strategy's input series with AdxPeriod, and only its ADX series
            // is kept for the filters.
            var adx = ADXSuit(base.Input, AdxPeriod, Quasania.Custom.Indicators.Default.ADXSuit.MyView.ADX, adxOptions);
            _adxInd = adx;
            _adxSeries = adx.ADX;
        }

        private void SetDefaults()
        {
            Name = StrategyName + SystemVersion;
            Guid = new Guid(StrategyGuid);
            Version = SystemVersion;
            IsAutoscale = true;
        }

        /// <summary>
        /// Defaults: a gap must be at least 1.5 percent of the reference price, entries use limit
        /// orders in Fill mode, and exits sit one gap height from the entry.
        /// </summary>
        private void SetParams()
        {
            MinSizePct    = 1.5;
            MaxSizePct    = 100.0;

            EntryType     = FvgEntryType.Limit;
            TradeMode     = FvgTradeMode.Fill;
            PosSize       = 1.0;

            TargetPct     = 100.0;
            StopPct       = 100.0;

            ShowFvgLines  = true;
            PlotTpSl      = true;
            ShowAdxPlot   = true;

            // NEW defaults
            AdxPeriod       = 14;
            UseAdxThreshold = true;
            AdxThreshold    = 25.0;
            UseAdxDirection = false;
        }

        /// <summary>
        /// Clears every per-run field so that a reload starts flat, with no gap and no order
        /// references.
        /// </summary>
        private void ResetRuntime()
        {
            // The edges start as NaN, so every comparison against them is false until a real gap
            // replaces this instance.
            _fvg = new Fvg { Active = false, StartBar = -1, Dir = 0, Lower = double.NaN, Upper = double.NaN };
            _activeWin = null;
            _fvgHistory.Clear();

            _waitingLimitTrigger = false;

            _entryOrder = _tpOrder = _slOrder = null;
            _ocoGroup = null;
            _inPosition = false; _posSide = 0;

            _tpPricePlot = double.NaN;
            _slPricePlot = double.NaN;
            _lastTpForDraw = double.NaN;
            _lastSlForDraw = double.NaN;

            // ADX/Auto resolution starts with the selected TradeMode
            _resolvedTradeMode = TradeMode;
            _adxConflictActive = false;
        }
        #endregion

        #region OnBarUpdate
        /// <summary>
        /// Per-bar driver. It refreshes the position state, then either adopts a newly detected gap
        /// or advances the active one, then writes the percentage output and extends the TP and SL
        /// lines.
        /// </summary>
        public override void OnBarUpdate()
        {
            // Detection reads High[2] and Low[2], and the direction filter reads ADX one bar back,
            // so the first bars are skipped until enough history exists.
            if (CurrentBar < 3) return;

            // Position state is taken from the platform on every bar and overrides the values
            // RouteFill sets on fills.
            _inPosition = LastPosition.MarketPosition != MarketPosition.Flat;
            _posSide    = _inPosition ? (LastPosition.MarketPosition == MarketPosition.Long ? 1 : -1) : 0;

            // 1) Baseline detection (works with historical multi-bar data)
            if (TryDetectNewFvg(out var newGap))
            {
                // A newly detected gap replaces the active one on the same bar, so the active-gap
                // handling is skipped for that bar.
                HandleNewFvg(newGap);
            }
            else if (_fvg.Active)
            {
                HandleActiveFvgBar();
            }

            HandleFvgPercentage();
            UpdateTpSlLines(); // plotting TP/SL for historical/live bars
        }

        // Called each bar while an FVG is active and no new FVG was created this bar
        private void HandleActiveFvgBar()
        {
            // The window grows to include this bar before any decision is made.
            if (_activeWin != null)
                _activeWin.EndIndex = CurrentBar;

            // Whether the close lies strictly between the edges splits the bar into two cases. The
            // mode handlers act only when the close is outside the gap, and the deferred entry
            // below fires only when it is inside.
            bool isInside = CloseInsideActiveFvg();

            // React to live filter changes when active and not inside FVG, and NO position is open
            if (TradeMode == FvgTradeMode.Auto)
            {
                HandleActiveAuto(isInside);
            }
            else
            {
                HandleActiveFixed(isInside);
            }

            // 5) Arm WAIT-TRIGGER after the FVG has formed (next bar). No OnBarClose dependency.
            if (_waitingLimitTrigger && !_inPosition && _entryOrder == null && !_adxConflictActive
                && CurrentBar > _fvg.StartBar && isInside)
            {
                // Auto: only place for the resolved active mode
                if (_resolvedTradeMode == FvgTradeMode.Fill && EntryType == FvgEntryType.Limit)
                    PlaceLimitEntryForActiveFvg();
                else if (_resolvedTradeMode == FvgTradeMode.Bounce && EntryType == FvgEntryType.StopMarket)
                    PlaceBounceStopMarketEntryForActiveFvg();

                // The trigger is disarmed after one attempt. The placement methods themselves
                // return without an order when the gap is inactive, a position is open or PosSize
                // is not positive.
                _waitingLimitTrigger = false;
            }

            // Check fill each bar -> on fill, deactivate & cancel
            if (IsFvgFilledNow())
            {
                // The fill check runs after any deferred entry is placed, so an entry placed on a
                // bar that also fills the gap is cancelled right away by DeactivateFvg.
                DeactivateFvg();
            }
        }

        /// <summary>
        /// Fixed-mode handling for a bar whose close is outside the gap. If the filters disagree
        /// with TradeMode, any pending entry is withdrawn; if they agree and no position is open,
        /// the entry matching the mode and entry type is placed or armed.
        /// </summary>
        private void HandleActiveFixed(bool isInside)
        {
            if (isInside) return;

            // For example, TradeMode Fill with the threshold filter on and ADX at 30 against a
            // threshold of 25 gives Bounce, so the check fails and any pending entry is withdrawn.
            bool passNow = FiltersPassForMode(TradeMode); // direction for fixed mode==resolved mode
            if (!passNow)
            {
                if (_entryOrder != null || _waitingLimitTrigger)
                {
                    CancelWorkingEntry();
                    _waitingLimitTrigger = false;
                }
            }
            else if (!_inPosition)
            {
                if (TradeMode == FvgTradeMode.Fill)
                {
                    if (EntryType == FvgEntryType.StopMarket)
                    {
                        if (_entryOrder == null) PlaceStopMarketEntryForActiveFvg();   // MUST place now
                    }
                    else _waitingLimitTrigger = true;                                  // wait-trigger this bar
                }
                else // Bounce
                {
                    if (EntryType == FvgEntryType.Limit)
                    {
                        if (_entryOrder == null) PlaceBounceLimitEntryForActiveFvg();  // only if absent
                    }
                    else _waitingLimitTrigger = true;
                }
            }
        }

        /// <summary>
        /// Auto-mode handling for a bar whose close is outside the gap. When a conflict starts,
        /// pending entries are cancelled once. When it clears, they are cancelled again, the new
        /// mode is adopted and the entry is re-placed. Outside a conflict, a mode change while flat
        /// swaps the pending entry for one in the new mode; a mode change while a position is open
        /// is ignored.
        /// </summary>
        private void HandleActiveAuto(bool isInside)
        {
            if (isInside) return;

            bool conflict;
            var nowMode = ResolveModeNow(out conflict);

            // While a conflict lasts, the returned mode is ignored, and the cancel runs only on
            // the bar where the conflict starts.
            if (conflict)
            {
                if (!_adxConflictActive)
                {
                    _adxConflictActive = true;
                    CancelWorkingEntry();
                    _waitingLimitTrigger = false;
                }
            }
            else
            {
                // Leaving a conflict re-places the entry even if the mode is unchanged, because
                // the cancel at the conflict's start removed it.
                if (_adxConflictActive)
                {
                    _adxConflictActive = false;
                    CancelWorkingEntry();
                    _waitingLimitTrigger = false;
                    _resolvedTradeMode = nowMode;

                    if (!_inPosition)
                    {
                        if (_resolvedTradeMode == FvgTradeMode.Fill)
                        {
                            if (EntryType == FvgEntryType.StopMarket) PlaceStopMarketEntryForActiveFvg();
                            else _waitingLimitTrigger = true;
                        }
                        else
                        {
                            if (EntryType == FvgEntryType.Limit) PlaceBounceLimitEntryForActiveFvg();
                            else _waitingLimitTrigger = true;
                        }
                    }
                }
                else if (!_inPosition && nowMode != _resolvedTradeMode)
                {
                    _resolvedTradeMode = nowMode;
                    CancelWorkingEntry();
                    _waitingLimitTrigger = false;

                    if (_resolvedTradeMode == FvgTradeMode.Fill)
                    {
                        if (EntryType == FvgEntryType.StopMarket) PlaceStopMarketEntryForActiveFvg();
                        else _waitingLimitTrigger = true;
                    }
                    else
                    {
                        if (EntryType == FvgEntryType.Limit) PlaceBounceLimitEntryForActiveFvg();
                        else _waitingLimitTrigger = true;
                    }
                }
            }
        }

        // Called when a NEW FVG appears on current bar
        private void HandleNewFvg(Fvg newGap)
        {
            // A newer gap closes the previous drawing window at the bar before this one and
            // cancels the pending entry. An open position and its exits keep running.
            FinalizeActiveWindow(CurrentBar - 1);

            CancelWorkingEntry();
            _waitingLimitTrigger = false;

            _fvg = newGap;
            // The window starts and ends on the detection bar, and HandleActiveFvgBar extends it
            // on later bars.
            _activeWin = new FvgWindow
            {
                StartIndex = CurrentBar,
                EndIndex   = CurrentBar,
                Dir        = _fvg.Dir,
                Lower      = _fvg.Lower,
                Upper      = _fvg.Upper,
                Completed  = false
            };

            // Decision path on new FVG: capture mode ONCE (Auto uses ADX now)
            if (TradeMode == FvgTradeMode.Auto)
            {
                HandleNewFvgAuto();
            }
            else
            {
                HandleNewFvgFixed();
            }
        }

        /// <summary>
        /// Fixed mode on detection: the mode is TradeMode, and the entry is placed or armed only if
        /// the enabled ADX filters agree with it.
        /// </summary>
        private void HandleNewFvgFixed()
        {
            _resolvedTradeMode = TradeMode; // Fixed
            _adxConflictActive = false;

            bool isInside = CloseInsideActiveFvg();
            if (isInside) return;

            bool pass = FiltersPassForMode(_resolvedTradeMode);
            if (pass)
            {
                if (_resolvedTradeMode == FvgTradeMode.Fill)
                {
                    if (EntryType == FvgEntryType.StopMarket) PlaceStopMarketEntryForActiveFvg();
                    else _waitingLimitTrigger = true;
                }
                else
                {
                    if (EntryType == FvgEntryType.Limit) PlaceBounceLimitEntryForActiveFvg();
                    else _waitingLimitTrigger = true;
                }
            }
            else
            {
                CancelWorkingEntry();
                _waitingLimitTrigger = false;
            }
        }

        /// <summary>
        /// Auto mode on detection: the ADX-resolved mode is captured for this gap. A conflict
        /// leaves no entry, and HandleActiveAuto places one once the filters agree.
        /// </summary>
        private void HandleNewFvgAuto()
        {
            bool conflict;
            var nowMode = ResolveModeNow(out conflict);
            _adxConflictActive = conflict;

            if (conflict)
                return; // do nothing; wait until conflict clears

            _resolvedTradeMode = nowMode;

            if (_resolvedTradeMode == FvgTradeMode.Fill)
            {
                if (EntryType == FvgEntryType.StopMarket) PlaceStopMarketEntryForActiveFvg();
                else _waitingLimitTrigger = true;
            }
            else
            {
                if (EntryType == FvgEntryType.Limit) PlaceBounceLimitEntryForActiveFvg();
                else _waitingLimitTrigger = true;
            }
        }

        // === ADX filter helpers ===

        // Returns the intended mode by threshold (high = Bounce, low = Fill), or null if disabled/unavailable
        private FvgTradeMode? EvaluateAdxThresholdMode()
        {
            // Threshold filter. It returns null when disabled or when ADX has no value yet; with a
            // threshold of 25, an ADX of 31 gives Bounce and an ADX of 18 gives Fill.
            if (!UseAdxThreshold || _adxSeries == null) return null;
            double cur = _adxSeries[0];
            if (double.IsNaN(cur)) return null;
            return (cur >= AdxThreshold) ? FvgTradeMode.Bounce : FvgTradeMode.Fill;
        }

        // Returns the intended mode by direction (rising vs falling), or null if disabled/unavailable
        private FvgTradeMode? EvaluateAdxDirectionMode()
        {
            // Direction filter comparing the current and previous ADX values. An unchanged reading
            // counts as no opinion, as does a NaN value.
            if (!UseAdxDirection || _adxSeries == null) return null;
            double cur = _adxSeries[0];
            double prev = _adxSeries[1];
            if (double.IsNaN(cur) || double.IsNaN(prev) || cur == prev) return null;
            return (cur > prev) ? FvgTradeMode.Bounce : FvgTradeMode.Fill;
        }

        // Combine the enabled filters into a resolved mode.
        // If UseAdxThreshold && UseAdxDirection disagree → conflict = true, return Fill (do nothing per rules).
        // If only one filter enabled → use it.
        // If neither gives a mode → conflict = true, return Fill (caller only invokes this in Auto mode).
        private FvgTradeMode ResolveModeNow(out bool conflict)
        {
            // With both filters enabled they must agree; with one, that one decides; with no
            // reading from either, the result is a conflict. For example, the threshold gives
            // Bounce at ADX 30 against 25, but ADX fell from 32 to 30, so direction gives Fill:
            // that is a conflict, and the Fill returned is not acted on.
            conflict = false;

            // Auto mode uses ADX filters if enabled; in Fixed mode ResolveModeNow is not used.
            if (TradeMode != FvgTradeMode.Auto) return TradeMode;

            var m1 = EvaluateAdxThresholdMode();
            var m2 = EvaluateAdxDirectionMode();

            if (m1 != null && m2 != null)
            {
                if (m1.Value != m2.Value) { conflict = true; return FvgTradeMode.Fill; } // arbitrary safe fallback while conflicted
                return m1.Value;
            }

            if (m1 != null) return m1.Value;
            if (m2 != null) return m2.Value;

            // Neither filter gives a mode → treated as conflict
            conflict = true;
            return FvgTradeMode.Fill;
        }

        /// Baseline detection (works on historical data)
        /// Bull gap: Low[0] > High[2] ; Bear gap: High[0] < Low[2]
        /// Min/Max size filters in percent (relative to bar[2] price)
        private bool TryDetectNewFvg(out Fvg gap)
        {
            // Compares the current bar with the bar two back and returns at most one gap. Sizes
            // are a percent of the bar-two edge, with the divisor floored at 1e-12. For example,
            // High[2]=100 and Low[0]=102 give (102−100)/100×100 = 2 percent, which is inside the
            // default 1.5 to 100 range. The method runs on every bar, so it can report a new gap
            // while another is still active.
            gap = new Fvg();

            double h2 = High[2];
            double l2 = Low[2];
            double h0 = High[0];
            double l0 = Low[0];

            // Bullish FVG
            if (l0 > h2)
            {
                double sizePct = (l0 - h2) / Math.Max(1e-12, h2) * 100.0;
                if (sizePct >= MinSizePct && sizePct <= MaxSizePct)
                {
                    gap.Active   = true;
                    gap.StartBar = CurrentBar;
                    gap.Dir      = -1;
                    gap.Lower    = h2;   // bottom
                    gap.Upper    = l0;   // top
                    return true;
                }
            }

            // Bearish FVG
            if (h0 < l2)
            {
                // Mirrors the bullish case: Low[2]=100 and High[0]=98 give 2 percent, and the gap
                // spans 98 to 100.
                double sizePct = (l2 - h0) / Math.Max(1e-12, l2) * 100.0;
                if (sizePct >= MinSizePct && sizePct <= MaxSizePct)
                {
                    gap.Active   = true;
                    gap.StartBar = CurrentBar;
                    gap.Dir      = +1;
                    gap.Lower    = h0;   // bottom
                    gap.Upper    = l2;   // top
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A Dir&lt;0 gap counts as filled once a bar's low reaches its bottom edge, and a Dir&gt;0
        /// gap once a bar's high reaches its top edge; touching the edge is enough.
        /// </summary>
        private bool IsFvgFilledNow()
        {
            if (!_fvg.Active) return false;

            return _fvg.Dir < 0
                ? Low[0] <= _fvg.Lower   // bullish gap → filled when price drops to its bottom
                : High[0] >= _fvg.Upper; // bearish gap → filled when price rises to its top
        }

        /// <summary>
        /// Retires the current gap. The pending entry is cancelled, but the exits are cancelled
        /// only when flat, so an open position keeps its target and stop. The window closes on this
        /// bar, and the resolved mode returns to TradeMode.
        /// </summary>
        private void DeactivateFvg()
        {
            _fvg.Active = false;
            _fvg.Dir = 0;

            _waitingLimitTrigger = false;

            CancelWorkingEntry();   // cancel any pending entry
            if (!_inPosition) CancelExits(); // cancel TP/SL if we never filled

            // Finalize history window so boxes persist for past FVGs
            FinalizeActiveWindow(CurrentBar);

            // Reset ADX per-FVG resolution for the next window
            _resolvedTradeMode = TradeMode;
            _adxConflictActive = false;
        }

        /// <summary>
        /// Moves the open window into history. A second call does nothing because the window has
        /// already been cleared, and the end is clamped to at least the start bar.
        /// </summary>
        private void FinalizeActiveWindow(int endIndexInclusive)
        {
            if (_activeWin == null) return;
            _activeWin.EndIndex = Math.Max(_activeWin.StartIndex, endIndexInclusive);
            _activeWin.Completed = true;
            _fvgHistory.Add(_activeWin);
            _activeWin = null;
        }

        /// <summary>
        /// The percentage uses the same edge as detection (the bottom for Dir&lt;0, the top for
        /// Dir&gt;0), so it reproduces the size that admitted the gap; a 100 to 102 gap gives 2.
        /// </summary>
        private void HandleFvgPercentage()
        {
            if (_fvg.Active)
            {
                var range = Math.Abs(_fvg.Upper - _fvg.Lower);
                var basis = _fvg.Dir < 0 ? _fvg.Lower : _fvg.Upper;
                double pct = basis > 0 ? (range / basis) * 100.0 : 0.0;
                FvgPct[0] = pct;
            }
            else
            {
                FvgPct[0] = 0.0;
            }
        }
        #endregion

        #region Orders
        /// <summary>
        /// Fill by stop-market, placed immediately: a Dir&lt;0 gap sells short on a stop at its top
        /// edge, and a Dir&gt;0 gap buys on a stop at its bottom edge.
        /// </summary>
        private void PlaceStopMarketEntryForActiveFvg()
        {
            if (!_fvg.Active || _inPosition) return;
            if (PosSize <= 0) return;

            if (_fvg.Dir < 0)
                _entryOrder = SubmitOrder(0, OrderAction.SellShort, OrderType.StopMarket, PosSize, 0d, _fvg.Upper, "", EnterShortName);
            else
                _entryOrder = SubmitOrder(0, OrderAction.Buy, OrderType.StopMarket, PosSize, 0d, _fvg.Lower, "", EnterLongName);
        }

        /// <summary>
        /// Fill by limit, placed from the deferred trigger: a Dir&lt;0 gap sells short at its top
        /// edge, and a Dir&gt;0 gap buys at its bottom edge. The price goes in the limit slot, with
        /// 0 for the stop.
        /// </summary>
        private void PlaceLimitEntryForActiveFvg()
        {
            if (!_fvg.Active || _inPosition) return;
            if (PosSize <= 0) return;

            if (_fvg.Dir < 0)
            {
                double limitPrice = _fvg.Upper;
                _entryOrder = SubmitOrder(0, OrderAction.SellShort, OrderType.Limit, PosSize, limitPrice, 0d, "", EnterShortName);
            }
            else
            {
                double limitPrice = _fvg.Lower;
                _entryOrder = SubmitOrder(0, OrderAction.Buy, OrderType.Limit, PosSize, limitPrice, 0d, "", EnterLongName);
            }
        }

        // Bounce: Sell at Lower, Buy at Upper
        private void PlaceBounceLimitEntryForActiveFvg()
        {
            // Bounce by limit uses the opposite edges to Fill: a Dir>0 gap sells short at its
            // bottom edge, and a Dir<0 gap buys at its top edge.
            if (!_fvg.Active || _inPosition) return;
            if (PosSize <= 0) return;

            if (_fvg.Dir > 0) // bearish FVG → short bounce from Lower
            {
                _entryOrder = SubmitOrder(0, OrderAction.SellShort, OrderType.Limit, PosSize, _fvg.Lower, 0d, "", EnterShortName);
            }
            else // bullish FVG → long bounce from Upper
            {
                _entryOrder = SubmitOrder(0, OrderAction.Buy, OrderType.Limit, PosSize, _fvg.Upper, 0d, "", EnterLongName);
            }
        }

        /// <summary>
        /// Bounce by stop-market, placed from the deferred trigger, using the same edges and sides
        /// as the Bounce limit variant.
        /// </summary>
        private void PlaceBounceStopMarketEntryForActiveFvg()
        {
            if (!_fvg.Active || _inPosition) return;
            if (PosSize <= 0) return;

            if (_fvg.Dir > 0) // bearish FVG → short bounce from Lower
            {
                _entryOrder = SubmitOrder(0, OrderAction.SellShort, OrderType.StopMarket, PosSize, 0d, _fvg.Lower, "", EnterShortName);
            }
            else // bullish FVG → long bounce from Upper
            {
                _entryOrder = SubmitOrder(0, OrderAction.Buy, OrderType.StopMarket, PosSize, 0d, _fvg.Upper, "", EnterLongName);
            }
        }

        /// <summary>
        /// Attaches a target and a stop after an entry fill, both sized from the gap height and
        /// sharing a new OCO group. For example, with a 100 to 102 gap and TargetPct and StopPct at
        /// 100, a long filled at 102 gets a target at 104 and a stop at 100, and a short filled at
        /// 100 gets a target at 98 and a stop at 102.
        /// </summary>
        private void PlaceBrackets(int side, double entryPrice)
        {
            // Use the window's height for sizing (the window that generated the signal)
            double range = (_activeWin != null)
                ? Math.Abs(_activeWin.Upper - _activeWin.Lower)
                : Math.Abs(_fvg.Upper - _fvg.Lower);

            // A zero-height gap leaves the position with no exit orders.
            if (range <= 0) return;

            double tpDist = (TargetPct / 100.0) * range;
            double slDist = (StopPct   / 100.0) * range;

            // Format "N" gives 32 hex digits without hyphens.
            _ocoGroup = Guid.NewGuid().ToString("N");

            if (side > 0) // long
            {
                double tpPrice = entryPrice + tpDist;
                // The long stop is floored at 1e-12, so a stop distance larger than the entry
                // price never puts the stop at zero or below.
                double slPrice = Math.Max(1e-12, entryPrice - slDist);

                // The exit quantity is the platform's current position quantity, not PosSize.
                _tpOrder = SubmitOrder(0, OrderAction.Sell, OrderType.Limit,     LastPosition.Quantity, tpPrice, 0,       _ocoGroup, TargetLongName);
                _slOrder = SubmitOrder(0, OrderAction.Sell, OrderType.StopMarket, LastPosition.Quantity, 0,       slPrice,    _ocoGroup, StopLongName);

                // remember last TP/SL for plotting
                _tpPricePlot = tpPrice;
                _slPricePlot = slPrice;
            }
            else // short
            {
                double tpPrice = entryPrice - tpDist;       // lower
                double slPrice = entryPrice + slDist;       // higher

                _tpOrder = SubmitOrder(0, OrderAction.BuyToCover,  OrderType.Limit,      LastPosition.Quantity, tpPrice, 0,       _ocoGroup, TargetShortName);
                _slOrder = SubmitOrder(0, OrderAction.BuyToCover,  OrderType.StopMarket, LastPosition.Quantity, 0,       slPrice,    _ocoGroup, StopShortName);

                _tpPricePlot = tpPrice;
                _slPricePlot = slPrice;
            }
        }

        /// <summary>
        /// Cancels the entry if one is referenced, then clears the reference; with no entry it only
        /// clears.
        /// </summary>
        private void CancelWorkingEntry()
        {
            if (_entryOrder != null) CancelOrder(_entryOrder);
            _entryOrder = null;
        }

        /// <summary>
        /// Cancels both exits and clears their prices, which also stops UpdateTpSlLines from
        /// drawing.
        /// </summary>
        private void CancelExits()
        {
            if (_tpOrder != null) CancelOrder(_tpOrder);
            if (_slOrder != null) CancelOrder(_slOrder);
            _tpOrder = _slOrder = null;
            _ocoGroup = null;

            _tpPricePlot = double.NaN;
            _slPricePlot = double.NaN;
            _lastTpForDraw = double.NaN;
            _lastSlForDraw = double.NaN;
        }
        #endregion

        #region Order & Execution routing
        /// <summary>
        /// Fills are routed by state: order updates are routed only in State.Execution, and
        /// execution updates only in State.Realtime.
        /// </summary>
        public override void OnOrderUpdate(Order order)
        {
            if (order.OrderState != OrderState.Filled) return;
            if (State == State.Execution)
                RouteFill(order);
        }

        public override void OnExecutionUpdate(Order order)
        {
            if (order.OrderState != OrderState.Filled) return;
            if (State == State.Realtime)
                RouteFill(order);
        }

        /// <summary>
        /// Dispatches a filled order by its name. An entry fill records the side and the gap that
        /// produced it, then attaches exits at the fill price. An exit fill resets the position
        /// state, cancels the other exit and retires the gap if it is still the one that produced
        /// the trade.
        /// </summary>
        private void RouteFill(Order order)
        {
            if (order.Name == EnterLongName)
            {
                _inPosition = true; _posSide = 1; _posFvg = _fvg;
                CancelWorkingEntry();
                PlaceBrackets(+1, order.FillPrice);
            }
            else if (order.Name == EnterShortName)
            {
                _inPosition = true; _posSide = -1; _posFvg = _fvg;
                CancelWorkingEntry();
                PlaceBrackets(-1, order.FillPrice);
            }
            else if (order.Name == TargetLongName || order.Name == StopLongName ||
                     order.Name == TargetShortName || order.Name == StopShortName)
            {
                // An exit fill closes the gap that produced the position too, so the same gap is
                // never re-traded after a round trip.
                _inPosition = false; _posSide = 0;
                CancelExits();
                if (_posFvg == _fvg) DeactivateFvg();
                _posFvg = null;
            }
        }
        #endregion

        #region Rendering (FVG zones)
        /// <summary>
        /// Draws every stored window and then the active one, each clipped to the visible candle
        /// range. Nothing is drawn when zones are turned off or no chart is attached.
        /// </summary>
        public override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            if (!ShowFvgLines) return;
            var chart = this.Chart;
            if (chart == null) return;

            var vis = chart.VisibleCandlesRange;

            for (int i = 0; i < _fvgHistory.Count; i++)
                DrawFvgWindow(dc, _fvgHistory[i], vis.StartIndex, vis.EndIndex);

            if (_activeWin != null)
                DrawFvgWindow(dc, _activeWin, vis.StartIndex, vis.EndIndex);
        }

        private void DrawFvgWindow(DrawingContext dc, FvgWindow w, int visStart, int visEnd)
        {
            if (w == null) return;

            // The window is intersected with the visible range. For example, a window over bars 40
            // to 60 with bars 50 to 120 visible is drawn from 50 to 60, and a window ending before
            // bar 50 is skipped.
            int start = Math.Max(0, w.StartIndex);
            int end   = Math.Max(start, w.EndIndex);
            int visL  = Math.Max(start, visStart);
            int visR  = Math.Min(end,   visEnd);

            if (visL > visR) return;

            // Horizontal = candles; Vertical = price
            double xLeft  = BarToX(visL);
            // BarToX shifts indices back by one, so the box runs from the x of bar visL−1 to the x
            // of bar visR, and a one-bar window still has width.
            double xRight = BarToX(visR + 1);
            if (double.IsNaN(xLeft) || double.IsNaN(xRight)) return;
            // A minimum width of one unit keeps the box visible when both edges map to the same x.
            if (xRight <= xLeft) xRight = xLeft + 1;

            // The edges are ordered by value, so the screen y of the higher price becomes the top
            // of the box.
            double yTop    = PriceToY(Math.Max(w.Upper, w.Lower));
            double yBottom = PriceToY(Math.Min(w.Upper, w.Lower));
            if (double.IsNaN(yTop) || double.IsNaN(yBottom)) return;

            var rect = new Rect(new Point(xLeft, yTop), new Point(xRight, yBottom));
            // Dir<0 gaps are drawn red, and Dir>0 gaps are drawn green.
            var brush = (w.Dir < 0) ? _fillRed : _fillGreen; // cached frozen brushes
            dc.DrawRectangle(brush, null, rect);
        }

        /// <summary>
        /// Maps a bar index to chart x after shifting it back by one and clamping the result to the
        /// range 0 to CurrentBar; bars 0 and 1 both map to index 0.
        /// </summary>
        private double BarToX(int barIndex)
        {
            if (this.Chart == null) return double.NaN;
            int i = barIndex - 1;
            if (i < 0) i = 0;
            if (CurrentBar >= 0 && i > CurrentBar) i = CurrentBar;
            return this.Chart.GetXByBarIndex(i);
        }

        private double PriceToY(double price)
        {
            return this.Chart != null ? this.Chart.GetYByPrice(price) : double.NaN;
        }
        #endregion

        #region TP/SL plotting
        /// <summary>
        /// Extends the TP and SL lines by one segment per bar while a position holds exit prices.
        /// Each segment runs from the previous bar's level to this bar's, and the per-bar tag keeps
        /// earlier segments from being overwritten.
        /// </summary>
        private void UpdateTpSlLines()
        {
            if (!PlotTpSl)
            {
                // cache reset to avoid stale visual states when disabled
                _lastTpForDraw = double.NaN;
                _lastSlForDraw = double.NaN;
                return;
            }

            // Only draw when we have economic TP/SL for a position
            double tp = _inPosition && !double.IsNaN(_tpPricePlot) ? _tpPricePlot : double.NaN;
            if (!double.IsNaN(tp))
            {
                // The first bar of a position has no previous level, so its segment is flat at the
                // current price.
                double prevTp = double.IsNaN(_lastTpForDraw) ? tp : _lastTpForDraw;
                string tpTag = $"FVG_TP@{CurrentBar}";
                Draw.Line(this, tpTag, 1, prevTp, 0, tp, Brushes.Green, 2, DashStyles.Solid, false);
            }
            // The value is stored even when NaN, so after a flat period the next position starts
            // with a flat segment instead of a jump from the old level.
            _lastTpForDraw = tp;

            double sl = _inPosition && !double.IsNaN(_slPricePlot) ? _slPricePlot : double.NaN;
            if (!double.IsNaN(sl))
            {
                double prevSl = double.IsNaN(_lastSlForDraw) ? sl : _lastSlForDraw;
                string slTag = $"FVG_SL@{CurrentBar}";
                Draw.Line(this, slTag, 1, prevSl, 0, sl, Brushes.IndianRed, 2, DashStyles.Solid, false);
            }
            _lastSlForDraw = sl;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The comparisons are strict, so a close exactly on an edge counts as outside the gap.
        /// </summary>
        private bool CloseInsideActiveFvg()
        {
            if (!_fvg.Active) return false;
            double close = Close[0];
            return close > _fvg.Lower && close < _fvg.Upper;
        }

        // For Fixed modes, "passes" means filters are off OR filters match the given mode
        // For Auto, caller handles ADX resolution separately.
        private bool FiltersPassForMode(FvgTradeMode mode)
        {
            // Each enabled filter that gives a mode must match the requested mode; filters that
            // are disabled or have no reading do not block. Auto returns true at once.
            if (mode == FvgTradeMode.Auto) return true; // handled elsewhere (always resolved)

            var m1 = EvaluateAdxThresholdMode();
            var m2 = EvaluateAdxDirectionMode();
            if (m1 != null && m1.Value != mode) return false;
            if (m2 != null && m2.Value != mode) return false;
            return true;
        }
        #endregion
    }
}
