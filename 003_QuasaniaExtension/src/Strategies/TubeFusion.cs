/*
 * Runs a band-trading strategy around a moving average. On each processed bar it builds upper and
 * lower bands from ATR or from a rolling standard deviation of closes. It then places, reprices or
 * cancels limit and stop-market entries at those bands, following a Flat, Trend or ADX-resolved
 * regime and optional tube-width and MACD filters. Fills come in through the order and execution
 * callbacks and are routed by order name; an entry fill switches the shared position fields over
 * to managing one take-profit and one stop-loss, priced from an anchor rebuilt from the band
 * edges. OnBarUpdate keeps a fixed order each bar: rebuild the tube, re-arm, publish the percent
 * series, manage orders, then age pending entries. Pending orders, arming flags, cooldowns and
 * position state all live in private fields that are reset when the strategy becomes Active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Xml.Serialization;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using DashStyle = System.Windows.Media.DashStyle;
using TDashStyles = System.Windows.Media.DashStyles;
using Quasania.Chart.Classes;
using Quasania.Chart.Controls;
using Quasania.Chart.Interfaces;
using Quasania.Custom.Indicators;
using Quasania.Custom.Indicators.Default;
using DrawBranch = Quasania.Core.DataCalc.ScriptBase;
using IndicatorView = Quasania.Custom.Indicators.Default.ADXSuit.MyView;

namespace Quasania.Extension.Strategies
{
    /// <summary>
    /// Shared per-run state lives in the fields below: the tube edges, the pending entry orders
    /// with their ages and cooldowns, the arming flags, and the open position with its planned
    /// exits. Bar and fill callbacks all read and write these fields directly.
    /// </summary>
    public class TubeFusion : StrategyExtension
    {
        // ── Version tag displayed in system name
        // CHANGELOG:
        // V1.0 - Initial release: band-driven entries (Trend=breakout above/below, Flat=pullback),
        //        optional SMA/ADX regime detection (Auto), stops/targets anchored at entry (boundary ± % of width),
        //        parameterized fixed stops/targets at entry ± % of tube width.
        // V1.1 - Orders submitted on historical bars now require Backtest = true; When Backtest = false, only real-time orders are placed.
        private const string SystemVersion = " V1.1";
        /// <summary>
        /// The display name is StrategyName followed by SystemVersion, joined in SetDefaults; the
        /// leading space in the version keeps the two apart.
        /// </summary>
        private const string StrategyName = "TubeFusion";
        private const string StrategyGuid = "8F71D4A7-3D30-4F35-9E2B-4407F1B7F0AA";

        // ── Category names
        private const string TubeParameters = "Tube Parameters";
        private const string EntryParameters = "Entry Parameters";
        private const string ExitParameters = "Exit Parameters";
        private const string AutoParameters = "Auto/ADX Parameters";
        private const string MiscParameters = "Misc";
        private const string FilterParameters = "Filters";

        // ── Order names
        private const string EnterLongName = "Enter Long";
        /// <summary>
        /// These names double as routing keys. RouteFill switches on order.Name, and
        /// HandleEntryFill picks the position side by comparing with EnterLongName, so renaming a
        /// constant changes how fills are interpreted.
        /// </summary>
        private const string EnterShortName = "Enter Short";
        private const string ExitLongProfit = "TP Long";
        private const string ExitShortProfit = "TP Short";
        private const string ExitLongStop = "SL Long";
        private const string ExitShortStop = "SL Short";

        /// <summary>
        /// Selects which moving average CreateMAImpl binds as the tube's middle line.
        /// </summary>
        public enum OneParamMAType { SMA, EMA, WMA, HMA }
        public enum TubeBandsType { ATR, StDev }

        // ── Enums: INT ONLY
        public enum TubeEntryStyle { Limit, StopMarket, Both }
        /// <summary>
        /// ResolveMarketType never returns Auto, so HandleModeChangeIfAny can store Auto in
        /// _lastResolvedMode as its no-baseline marker.
        /// </summary>
        public enum TubeMarketType { Flat, Trend, Auto }
        /// <summary>
        /// Chooses the bar condition ShouldRearm checks before a disarmed order type may be placed
        /// again; None re-arms on any bar that has a positive tube width.
        /// </summary>
        public enum TubeRearmCondition { None, CloseInsideBands, TouchMiddle, Either }
        public enum TubeStopMode { Static, Dynamic }
        public enum TubeTargetMode { Static, Dynamic }

        // Arming
        private bool _armedLimit, _armedStop;

        // MA for tube
        private Series<double> _maSeries;
        private Indicator _maInd;

        // Tube bands
        private double _tubeMid, _tubeHigh, _tubeLow;  // band edges
        /// <summary>
        /// The bands are mid ± half-width, so this is twice the ATR or standard-deviation distance.
        /// Example: ATR 2 with multiplier 1.5 puts the edges at mid ± 3, giving a tube width of 6.
        /// </summary>
        private double _tubeWidth;                    // High-Low
        /// <summary>
        /// Captured in HandleEntryFill. WidthFallback prefers it over the live width whenever it is
        /// positive, so static stops and targets keep the distance the tube had at entry.
        /// </summary>
        private double _entryTubeWidth;              // width captured at entry (anchor off)

        // Tube warm-up gating
        private TubeMarketType _lastResolvedMode = TubeMarketType.Auto;
        /// <summary>
        /// Set to TubeWarmupBars on the bar the width turns positive. It is counted down only on
        /// real-time bars in HandleEntriesAndExits, where entries stay cancelled while it is above
        /// zero.
        /// </summary>
        private int _warmupRemaining;
        /// <summary>
        /// Holds the previous bar's width&gt;0 flag. A false-to-true change is what starts warm-up,
        /// so a tube that collapses to zero and forms again restarts it.
        /// </summary>
        private bool _prevWidthPositive;

        // ATR/STD backing
        private Series<double> _atrSeries;
        /// <summary>
        /// Rolling window of closes for the StDev bands. UpdateStDevRolling keeps at most MaPeriod
        /// values here and keeps the running sum and sum of squares in step with the queue
        /// contents.
        /// </summary>
        private Queue<double> _sdq = new Queue<double>();
        private double _sdSum, _sdSumSq;

        // ADX / Auto
        private Indicator _adxInd;
        /// <summary>
        /// Read by ResolveMarketType, and only when MarketType is Auto.
        /// </summary>
        private Series<double> _adxSeries;

        // Plots
        private Plot _tubePctPlot;
        private PaneControl _tubePctPane;
        private Plot _tubeUpperPlot;
        private Plot _tubeLowerPlot;

        // Orders
        private Order _longLimit, _longStop, _shortLimit, _shortStop;
        private Order _tp, _sl;

        // Stale-entry cancel bars
        private int _longLimitBars, _longStopBars, _shortLimitBars, _shortStopBars;
        /// <summary>
        /// Set when HandleKeepOrderTimeouts cancels an entry for age. While a flag is set, the
        /// matching branch in ManageLongEntries or ManageShortEntries places nothing until a bar on
        /// which that order's placement condition is false; that bar clears the flag.
        /// </summary>
        private bool _longLimitCooldown, _longStopCooldown, _shortLimitCooldown, _shortStopCooldown;

        // Position state
        private bool _inPosition;
        private int _posSide;     // +1 long, -1 short
        private double _posQty;
        private double _posAvg;          // actual fill avg for internal use
        private double _entryAnchor;     // !!! SL/TP anchor = order prices at fill (not fill price)

        // Exit dynamic planning
        private double _plannedTarget = double.NaN;
        /// <summary>
        /// NaN means no level is planned yet. TightenTowardEntry accepts any candidate in that
        /// case, and CancelExitOrders puts both plans back to NaN whenever the strategy is flat.
        /// </summary>
        private double _plannedStop = double.NaN;
        private int _longPlacedBars, _shortPlacedBars;

        // MACD for filters
        private Indicator _macdInd;
        private Series<double> _macdLine;        // MACD line
        private Series<double> _macdSignal;      // Signal line
        private int _realTimeBars;               // counts bars that updated in RT


        // Drawing cache: previous planned TP/SL to draw a connecting segment each bar
        private double _prevTP = double.NaN;
        /// <summary>
        /// Hold the last drawn TP and SL so DrawStopAndTargetLines can start each new segment at
        /// the previous bar's level; while they are NaN the first segment is drawn flat.
        /// </summary>
        private double _prevSL = double.NaN;


        // ---------------------- User Parameters ----------------------
        // Do not change order or name of Sections

        // 🎯 Tube Parameters
        [QuasaniaProperty]
        [Category(TubeParameters)]
        [Display(Name = "MA Type", Order = 10)]
        public OneParamMAType MaType { get; set; }

        /// <summary>
        /// Used both as the moving-average length and as the window size for the standard-deviation
        /// bands, and it also sets part of the warm-up gate in OnBarUpdate.
        /// </summary>
        [QuasaniaProperty]
        [Category(TubeParameters)]
        [Display(Name = "MA Period", Order = 11)]
        public int MaPeriod { get; set; }

        [QuasaniaProperty]
        [Category(TubeParameters)]
        [Display(Name = "Bands Type", Description = "ATR or Standard Deviation", Order = 12)]
        public TubeBandsType BandsType { get; set; }

        [QuasaniaProperty]
        [Category(TubeParameters)]
        [Display(Name = "ATR Period", Order = 13)]
        public int ATRPeriod { get; set; }

        /// <summary>
        /// UpdateTube floors negative values at 0, which gives a zero-width tube and therefore no
        /// entries.
        /// </summary>
        [QuasaniaProperty]
        [Category(TubeParameters)]
        [Display(Name = "Bands Multiplier", Order = 14)]
        public double BandsMultiplier { get; set; }

        [QuasaniaProperty]
        [Category(TubeParameters)]
        [Display(Name = "Warmup Bars After Tube Forms",
                 Description = "Delay entries for N bars starting from the bar when tube width first becomes > 0. 0 = no delay.",
                 Order = 15)]
        public int TubeWarmupBars { get; set; }

        
        // 📈 Entry Parameters
        [QuasaniaProperty]
        [Category(EntryParameters)]
        [Display(Name = "Market Type", Order = 20)]
        public TubeMarketType MarketType { get; set; }

        /// <summary>
        /// Both keeps a limit and a stop-market order per side; the entry managers cancel whichever
        /// order type the chosen style excludes.
        /// </summary>
        [QuasaniaProperty]
        [Category(EntryParameters)]
        [Display(Name = "Entry Style", Order = 21)]
        public TubeEntryStyle EntryStyle { get; set; }

        /// <summary>
        /// ComputePriceOffset turns this into price units from the current close; negative values
        /// count as 0.
        /// </summary>
        [QuasaniaProperty]
        [Category(EntryParameters)]
        [Display(Name = "Entry Offset % of Price", Description = "Offset from band in % of current price.", Order = 22)]
        public double EntryOffsetPercent { get; set; }

        /// <summary>
        /// Quantity of every entry order. A value of 0 or below makes HandleEntriesAndExits cancel
        /// all pending entries.
        /// </summary>
        [QuasaniaProperty]
        [Category(EntryParameters)]
        [Display(Name = "Position Size", Order = 23)]
        public double PosSize { get; set; }

        /// <summary>
        /// Number of bars a pending entry may live before HandleKeepOrderTimeouts cancels it and
        /// starts its cooldown; 0 or below turns the timeout off.
        /// </summary>
        [QuasaniaProperty]
        [Category(EntryParameters)]
        [Display(Name = "Keep Order Bars", Order = 24)]
        public int KeepOrderBars { get; set; }

        /// <summary>
        /// Applies to both order types together, because ShouldRearmLimit and ShouldRearmStop share
        /// one test.
        /// </summary>
        [QuasaniaProperty]
        [Category(EntryParameters)]
        [Display(Name = "Rearm Condition", Order = 25)]
        public TubeRearmCondition RearmCondition { get; set; }


        // 🔎 Auto/ADX Parameters (Flat vs Trend)
        [QuasaniaProperty]
        [Category(AutoParameters)]
        [Display(Name = "ADX Period", Order = 30)]
        public int AdxPeriod { get; set; }

        [QuasaniaProperty]
        [Category(AutoParameters)]
        [Display(Name = "ADX Threshold", Description = ">= threshold => Trend; < threshold => Flat", Order = 31)]
        public double AdxThreshold { get; set; }

        
        // 🚪 Exit Parameters
        [QuasaniaProperty]
        [Category(ExitParameters)]
        [Display(Name = "Target Mode", Order = 40)]
        public TubeTargetMode TargetMode { get; set; }

        /// <summary>
        /// Converted to a fraction, floored at 0, and multiplied by the reference width to give the
        /// target distance from the entry anchor. With 100 and a width of 6, a long target sits 6
        /// above the anchor.
        /// </summary>
        [QuasaniaProperty]
        [Category(ExitParameters)]
        [Display(Name = "Target % of Tube", Description = "0..100, e.g., 50 = middle band", Order = 41)]
        public double TargetPercent { get; set; }

        [QuasaniaProperty]
        [Category(ExitParameters)]
        [Display(Name = "Stop Mode", Order = 42)]
        public TubeStopMode StopMode { get; set; }

        [QuasaniaProperty]
        [Category(ExitParameters)]
        [Display(Name = "Stop % of Tube", Description = "Distance from entry equal to % of tube width", Order = 43)]
        public double StopPercent { get; set; }

        /// <summary>
        /// Turning this on sends the stop through UpdateDynamicStop on every in-position bar, even
        /// when StopMode is Static.
        /// </summary>
        [QuasaniaProperty]
        [Category(ExitParameters)]
        [Display(Name = "Trail Stop (tighten from Close)", Description = "When ON: Static=trail from Close; Dynamic=use tighter of tube- and Close-based; never loosens.", Order = 44)]
        public bool TrailStop { get; set; }


        // 🧩 Misc
        [QuasaniaProperty]
        [Category(MiscParameters)]
        [Display(Name = "Tube % Plot (transparent)", Order = 50)]
        public bool EnableTubePercentPlot { get; set; }

        [QuasaniaProperty]
        [Category(MiscParameters)]
        [Display(Name = "Draw SL/TP Lines", Order = 60)]
        public bool DrawStopLossAndTargets { get; set; }

        /// <summary>
        /// Checked only in HandleEntriesAndExits; the tube, percent series and timeouts are still
        /// computed on historical bars.
        /// </summary>
        [QuasaniaProperty]
        [Category(MiscParameters)]
        [Display(Name = "Backtest",
         Description = "If ON (default) the strategy can submit orders on historical bars. If OFF, only real-time orders are submitted.",
         Order = 61)]
        public bool Backtest { get; set; }


        
        // 🎯 Filters
        [QuasaniaProperty]
        [Category(FilterParameters)]
        [Display(Name = "Use Min Tube %", Order = 70)]
        public bool UseMinTubePct { get; set; }

        /// <summary>
        /// Compared with BandPercent, which is the tube width as a percentage of the lower band.
        /// </summary>
        [QuasaniaProperty]
        [Category(FilterParameters)]
        [Display(Name = "Min Tube %", Order = 71)]
        public double MinTubePct { get; set; }

        [QuasaniaProperty]
        [Category(FilterParameters)]
        [Display(Name = "Use Max Tube %", Order = 72)]
        public bool UseMaxTubePct { get; set; }

        [QuasaniaProperty]
        [Category(FilterParameters)]
        [Display(Name = "Max Tube %", Order = 73)]
        public double MaxTubePct { get; set; }

        /// <summary>
        /// The three MACD periods go straight to the MACD indicator in AddIndicators; its series
        /// are read only by the MACD filter checks.
        /// </summary>
        [QuasaniaProperty]
        [Category(FilterParameters)]
        [Display(Name = "MACD Fast", Order = 80)]
        public int MacdFast { get; set; }

        [QuasaniaProperty]
        [Category(FilterParameters)]
        [Display(Name = "MACD Slow", Order = 81)]
        public int MacdSlow { get; set; }

        [QuasaniaProperty]
        [Category(FilterParameters)]
        [Display(Name = "MACD Smooth", Order = 82)]
        public int MacdSmooth { get; set; }

        [QuasaniaProperty]
        [Category(FilterParameters)]
        [Display(Name = "MACD Stack (Line vs Signal)", Order = 83)]
        public bool MacdUseStack { get; set; }

        [QuasaniaProperty]
        [Category(FilterParameters)]
        [Display(Name = "MACD Direction (Up/Down)", Order = 84)]
        public bool MacdUseDirection { get; set; }

        [QuasaniaProperty]
        [Category(FilterParameters)]
        [Display(Name = "MACD Value (>0/<0)", Order = 85)]
        public bool MacdUseValue { get; set; }

        /// <summary>
        /// Negates the whole combined result of the tube-percent and MACD checks for each side, in
        /// FiltersPassLong and FiltersPassShort.
        /// </summary>
        [QuasaniaProperty]
        [Category(FilterParameters)]
        [Display(Name = "Inverse Filters", Order = 86)]
        public bool InverseFilters { get; set; }


        
        // ---------------------- Script Outputs ----------------------
        [Browsable(false), XmlIgnore]
        public Series<double> TubePercent { get; set; }

        /// <summary>
        /// TubeUpper and TubeLower are created in AssignPlotSeries and filled by UpdateTube. On a
        /// zero-width bar they repeat the previous value instead of collapsing onto the moving
        /// average.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public Series<double> TubeUpper { get; set; }

        [Browsable(false), XmlIgnore]
        public Series<double> TubeLower { get; set; }


        //--------------- Lifecycle ---------------
        public override void OnStateChanged()
        {
            // In SetDefaults state, identity fields and user parameters are set. In Active state,
            // runtime pieces are built in a fixed order: fields reset, indicators created, plots
            // added, series bound to plots, then strategy state reset.
            if (State == State.SetDefaults)
            {
                SetDefaults();
                SetParameters();
            }
            else if (State == State.Active)
            {
                ResetRuntimeFields();

                ClearDebug();

                // Must run before OnBarUpdate reads the MA, ATR, ADX and MACD series. It reads
                // MaType, MarketType and the MACD flags, so those parameters take effect as they
                // stand when the strategy becomes Active.
                AddIndicators();
                CreatePlots();

                // CreatePlots has to come first, because AssignPlotSeries sets DataSource on the
                // plots it created.
                AssignPlotSeries();

                ResetState();
            }
            
        }

        private void SetParameters()
        {
            // Default Strategy Parameters
            MaType = OneParamMAType.EMA;
            MaPeriod = 100;

            BandsType = TubeBandsType.ATR;
            ATRPeriod = 14;
            BandsMultiplier = 1.5;
            TubeWarmupBars = 10;

            MarketType = TubeMarketType.Trend;
            EntryStyle = TubeEntryStyle.Limit;
            EntryOffsetPercent = 0;
            PosSize = 1;
            KeepOrderBars = 50;
            RearmCondition = TubeRearmCondition.None;

            AdxPeriod = 14; AdxThreshold = 25;

            TargetMode = TubeTargetMode.Static;
            TargetPercent = 100;
            StopMode = TubeStopMode.Static;
            StopPercent = 100;
            TrailStop = false;

            EnableTubePercentPlot = true;
            DrawStopLossAndTargets = false;

            UseMinTubePct = false; MinTubePct = 0;
            UseMaxTubePct = false; MaxTubePct = 100;
            MacdFast = 12; MacdSlow = 26; MacdSmooth = 9;
            MacdUseStack = false; MacdUseDirection = false; MacdUseValue = false;
            InverseFilters = false;

            Backtest = true;
        }
        /// <summary>
        /// Name and Version both carry SystemVersion, and LastPosition starts Flat.
        /// </summary>
        private void SetDefaults()
        {
            IsAutoscale = true;
            Name = $"{StrategyName}{SystemVersion}";
            Guid = new Guid(StrategyGuid);
            Version = SystemVersion;

            LastPosition.MarketPosition = MarketPosition.Flat;
        }

        private void AddIndicators()
        {
            // MA for tube
            var maOpts = new ScriptOptions { ShowPlots = true, ShowPanes = false };
            CreateMAImpl(maOpts);

            // ATR/StDev backing
            var atr = ATR(ATRPeriod, new ScriptOptions { ShowPlots = false, ShowPanes = false });
            // Bound whatever BandsType is; UpdateTube reads it only for ATR bands.
            _atrSeries = atr.ATRValue;

            // ADX/Auto
            var adxOpts = new ScriptOptions { ShowPlots = false, ShowPanes = false };
            // The ADX is always created because ResolveMarketType may read it, but it is shown
            // only when MarketType is Auto, the one case where it affects entries.
            if (MarketType == TubeMarketType.Auto)
                adxOpts = new ScriptOptions { ShowPlots = true, ShowPanes = true };

            var adx = ADXSuit(Input: Input, Period: AdxPeriod, View: IndicatorView.Line, Options: adxOpts);
            _adxInd = adx;
            _adxSeries = adx.ADX;

            // MACD for filters (hidden unless a MACD filter is enabled)
            var macdOpts = new ScriptOptions { ShowPlots = false, ShowPanes = false };
            // Same pattern as the ADX: MACD is always built, and it is made visible only when at
            // least one MACD filter is enabled.
            if (MacdUseStack || MacdUseDirection || MacdUseValue) // any enabled filter
                macdOpts = new ScriptOptions { ShowPlots = true, ShowPanes = true };

            var macd = MACD(Input: Input, Fast: MacdFast, Slow: MacdSlow, Smooth: MacdSmooth, Options: macdOpts);
            _macdInd = macd;
            _macdLine = macd.MACDValues;
            _macdSignal = macd.Average;
        }


        private void CreatePlots()
        {
            // Band lines in price pane
            _tubeUpperPlot = new Plot { Name = "Tube Upper", Color = Colors.LightSkyBlue, Thickness = 2 };
            AddPanePlot(_tubeUpperPlot);
            _tubeLowerPlot = new Plot { Name = "Tube Lower", Color = Colors.LightSkyBlue, Thickness = 2 };
            AddPanePlot(_tubeLowerPlot);

            // 0..100% plot in separate pane, transparent plot render
            _tubePctPlot = new Plot
            {
                Name = "Tube %",
                Color = Colors.Transparent,
                Thickness = 2,
                IsAutoscale = false
            };
            AddPanePlot(_tubePctPlot);
        }


        private void AssignPlotSeries()
        {
            // TubePercent
            TubePercent = new Series<double> { Name = "Tube %" };
            _tubePctPlot.DataSource = TubePercent;
            AddSeries(TubePercent);

            // TubeUpper / TubeLower
            TubeUpper = new Series<double> { Name = "Tube Upper" };
            _tubeUpperPlot.DataSource = TubeUpper;
            AddSeries(TubeUpper);

            TubeLower = new Series<double> { Name = "Tube Lower" };
            _tubeLowerPlot.DataSource = TubeLower;
            AddSeries(TubeLower);
        }

        /// <summary>
        /// Runs after ResetRuntimeFields on Active and clears most of the same fields again. Both
        /// arming flags start true, although the tube's first positive width disarms them again in
        /// UpdateTube.
        /// </summary>
        private void ResetState()
        {
            _armedLimit = true;
            _armedStop = true;

            _inPosition = false; _posSide = 0; _posQty = 0; _posAvg = 0; _entryAnchor = 0;

            _plannedTarget = double.NaN; _plannedStop = double.NaN;

            _entryTubeWidth = 0.0;

            _sdq.Clear(); _sdSum = _sdSumSq = 0.0;

            _warmupRemaining = 0;
            _prevWidthPositive = false;

            _tp = null; _sl = null;
            _longLimit = _longStop = null;
            _shortLimit = _shortStop = null;

            _prevTP = double.NaN;
            _prevSL = double.NaN;

            _longLimitBars = _longStopBars = _shortLimitBars = _shortStopBars = 0;
            _longLimitCooldown = _longStopCooldown = _shortLimitCooldown = _shortStopCooldown = false;
        }

        //================= Main Loop =================
        public override void OnBarUpdate()
        {
            // Nothing happens until both the MA and ATR periods have enough bars, plus two; with
            // the defaults 100 and 14, the first processed bar is CurrentBar 102. Skipped bars
            // leave the output series unwritten and do not age pending entries.
            if (CurrentBar < Math.Max(MaPeriod, ATRPeriod) + 2) return;

            // Order matters here. The tube is rebuilt before the re-arm checks and entry prices
            // read the band edges. HandleKeepOrderTimeouts runs last, so an order placed on this
            // bar already shows an age of 1 when the bar ends.
            UpdateTube();
            UpdateRearmState();
            PublishTubePercent();

            HandleEntriesAndExits();

            HandleKeepOrderTimeouts();
        }

        // --- MA selector impl ---
        private void CreateMAImpl(ScriptOptions opts)
        {
            // Ensure single assignment
            _maSeries = null;
            _maInd = null;

            // Each case binds the output of the chosen average over Input with MaPeriod;
            // UpdateTube reads _maSeries[0] as the tube's middle line.
            switch (MaType)
            {
                case OneParamMAType.WMA:
                    {
                        WMA wma = WMA(Input, MaPeriod, opts);
                        _maInd = wma;                    // keep indicator reference
                        _maSeries = wma.WMAValue;         // bind series
                        break;
                    }
                case OneParamMAType.EMA:
                    {
                        EMA ema = EMA(Input, MaPeriod, opts);
                        _maInd = ema;
                        _maSeries = ema.MA;
                        break;
                    }
                case OneParamMAType.SMA:
                    {
                        SMA sma = SMA(Input, MaPeriod, opts);
                        _maInd = sma;
                        _maSeries = sma.MA;
                        break;
                    }
                case OneParamMAType.HMA:
                    {
                        HMA hma = HMA(Input, MaPeriod, opts);
                        _maInd = hma;
                        _maSeries = hma.HMAValue;
                        break;
                    }
                 
            }

            // Safety: never leave _maSeries null
            if (_maSeries == null)
                throw new InvalidOperationException("MA series could not be bound.");
        }



        //--------------- Tube Update ---------------
        private void UpdateTube()
        {
            // The middle line is the MA value. The half-width is ATR times the multiplier, or the
            // population standard deviation of recent closes times the multiplier, and the edges
            // sit that far above and below the middle.
            _tubeMid = _maSeries[0];
            double width;
            if (BandsType == TubeBandsType.ATR)
            {
                double atr = _atrSeries != null ? _atrSeries[0] : 0.0;
                width = atr * Math.Max(0.0, BandsMultiplier);
            }
            else
            {
                // Closes are added only on bars that pass the OnBarUpdate gate, so the window
                // fills from that bar on. With fewer than two samples the variance stays 0, so the
                // first processed StDev bar has a zero-width tube.
                UpdateStDevRolling(Close[0], MaPeriod);
                double variance = 0.0;
                int n = _sdq.Count;
                if (n >= 2)
                {
                    double mean = _sdSum / n;
                    // Population variance from running sums, E[x²] − mean². Example: closes 10,
                    // 12, 14 give sum 36, sum of squares 440, n 3, mean 12, variance 440/3 − 144 ≈
                    // 2.67, std ≈ 1.63. Floating rounding can push it slightly below zero, which
                    // the clamp below absorbs.
                    variance = (_sdSumSq / n) - (mean * mean);
                }
                double std = Math.Sqrt(Math.Max(0.0, variance));
                width = std * Math.Max(0.0, BandsMultiplier);
            }
            _tubeHigh = _tubeMid + width;
            _tubeLow = _tubeMid - width;
            _tubeWidth = Math.Max(0.0, _tubeHigh - _tubeLow);

            // Publish bands (carry-forward if width==0)
            TubeUpper[0] = (_tubeWidth > 0) ? _tubeHigh : TubeUpper[1];
            TubeLower[0] = (_tubeWidth > 0) ? _tubeLow : TubeLower[1];

            // Warm-up gating on tube maturation
            bool curPositive = (_tubeWidth > 0.0);
            // A false-to-true change of width>0 marks the tube forming. UpdateRearmState runs
            // right after this, so with RearmCondition None the arming flags come back on the same
            // bar, and entries are then held back only by the warm-up countdown.
            if (curPositive && !_prevWidthPositive)
            {
                // Just formed this bar: start warm-up and disarm/cancel
                _warmupRemaining = Math.Max(0, TubeWarmupBars);


                // Cancel any existing entries and require rearm after warm-up
                CancelEntryOrders();
                _armedLimit = false;
                _armedStop = false;

                // Reset stale-entry timers so KeepOrderBars starts fresh
                _longLimitBars = _longStopBars = _shortLimitBars = _shortStopBars = 0;
                _longLimitCooldown = _longStopCooldown = _shortLimitCooldown = _shortStopCooldown = false;
            }

            _prevWidthPositive = curPositive;


        }

        /// <summary>
        /// Adds the new value and, once the window holds more than period values, drops the oldest,
        /// keeping the sums equal to the queue contents. Example: period 3 and values 1, 2, 3, 4
        /// leave 2, 3, 4 with sum 9 and sum of squares 29.
        /// </summary>
        private void UpdateStDevRolling(double x, int period)
        {
            _sdq.Enqueue(x);
            _sdSum += x;
            _sdSumSq += x * x;
            if (_sdq.Count > period)
            {
                double old = _sdq.Dequeue();
                _sdSum -= old;
                _sdSumSq -= old * old;
            }
        }

        /// <summary>
        /// Publishes the width as a percentage of the lower band's magnitude: high 103 and low 97
        /// give 6 / 97 × 100 ≈ 6.19. When the width is zero, or the lower band is within a tenth of
        /// a tick of zero, the previous value is repeated, or 0 on bar 0.
        /// </summary>
        private void PublishTubePercent()
        {
            if (!EnableTubePercentPlot) return;

            // If tube didn't exist / collapsed, keep the previous value to avoid artificial flats
            if (_tubeWidth <= 0.0)
            {
                TubePercent[0] = (CurrentBar > 0) ? TubePercent[1] : 0.0;
                return;
            }

            double denom = Math.Abs(_tubeLow);
            if (denom < (TickSize > 0 ? TickSize * 0.1 : 1e-9))
            {
                TubePercent[0] = (CurrentBar > 0) ? TubePercent[1] : 0.0;
                return;
            }

            TubePercent[0] = (_tubeHigh - _tubeLow) / denom * 100.0;
        }


        //--------------- Re-arm & Reset ---------------
        private bool ShouldRearm()
        {
            // No re-arm is possible without a tube, and with None every bar that has a tube
            // re-arms. Both tests shrink by half a tick: closing inside needs the close at least
            // that far inside both edges, and touching the middle needs the bar's range to come
            // within half a tick of the MA.
            if (_tubeWidth <= 0) return false;
            if (RearmCondition == TubeRearmCondition.None) return true;

            double tol = Tol();

            bool closeInside = (Close[0] <= _tubeHigh - tol) && (Close[0] >= _tubeLow + tol);
            bool touchedMid = (High[0] >= _tubeMid - tol) && (Low[0] <= _tubeMid + tol);

            switch (RearmCondition)
            {
                case TubeRearmCondition.CloseInsideBands: return closeInside;
                case TubeRearmCondition.TouchMiddle: return touchedMid;
                case TubeRearmCondition.Either: return (closeInside || touchedMid);
            }
            return false;
        }

        /// <summary>
        /// Limit and stop arming share one condition; the two wrappers let UpdateRearmState handle
        /// each flag on its own.
        /// </summary>
        private bool ShouldRearmLimit() => ShouldRearm();
        private bool ShouldRearmStop() => ShouldRearm();

        /// <summary>
        /// Skipped while a position is open. A flag cleared by an entry fill therefore stays off
        /// until the position closes and a later flat bar meets the re-arm condition.
        /// </summary>
        private void UpdateRearmState()
        {
            if (_inPosition) return;
            if (!_armedLimit && ShouldRearmLimit()) _armedLimit = true;
            if (!_armedStop && ShouldRearmStop()) _armedStop = true;
        }

        //--------------- Entries & Exits ---------------
        private TubeMarketType ResolveMarketType()
        {
            // Auto falls back to Flat until the ADX has AdxPeriod + 2 bars. After that, ADX at or
            // above the threshold means Trend: ADX 27 with threshold 25 gives Trend, and 24.9
            // gives Flat.
            if (MarketType != TubeMarketType.Auto) return MarketType;
            if (_adxSeries == null || CurrentBar < AdxPeriod + 2) return TubeMarketType.Flat;
            double adx = _adxSeries[0];
            return (adx >= AdxThreshold) ? TubeMarketType.Trend : TubeMarketType.Flat;
        }

        /// <summary>
        /// Per-bar order manager. With a position open it only maintains exits. When flat it drops
        /// leftover exits, resolves the regime, handles a regime change, waits out warm-up, checks
        /// width and size, and then hands off to the Flat or Trend entry logic.
        /// </summary>
        private void HandleEntriesAndExits()
        {
            // When Backtest is off, historical bars return here before any order or position
            // handling. This matches the description of the Backtest setting.
            if (State == State.Historical && !Backtest) return;

            // 1) Manage open position
            if (_inPosition && _posQty > 0 && _posSide != 0)
            {
                // _inPosition is set only by HandleEntryFill and cleared only by HandleExitFill,
                // so between those two callbacks every bar goes here and no new entries are
                // considered.
                UpdateOpenPosition();
                return;
            }

            // 2) Flat: no exits should remain
            CancelExitOrders();

            // 3) Entries: mode switch & width checks
            TubeMarketType mode = ResolveMarketType();

            // Switching market mode? drop stale entries and require fresh re-arm
            HandleModeChangeIfAny(mode);

            // Don't place entries until a tube exists and warm-up has elapsed
            if (State == State.Realtime && _warmupRemaining > 0)
            {
                // Warm-up is counted down only on real-time bars; historical bars skip this branch
                // and are not held back by TubeWarmupBars.
                CancelEntryOrders();
                _warmupRemaining--;
                return;
            }


            // A zero-width tube or a non-positive size cancels all pending entries instead of
            // leaving them at stale prices.
            if (_tubeWidth <= 0 || PosSize <= 0)
            {
                CancelEntryOrders();
                return;
            }


            // Any resolved mode other than Trend, which after ResolveMarketType can only be Flat,
            // uses the band-fade logic.
            if (mode == TubeMarketType.Trend)
                HandleEntriesTrend();
            else
                HandleEntriesFlat();
        }

        /// <summary>
        /// Flat mode fades the bands. A long limit waits below the lower band while the close is
        /// still inside the tube; a long stop sits just above the lower band once the close is
        /// below it, so it buys a move back inside. Shorts mirror this at the upper band. Example:
        /// low 97 and offset 0.5 give a long limit of 96.5 and a long stop of 97.5.
        /// </summary>
        private void HandleEntriesFlat()
        {
            // Offsets computed ONCE with current price
            double priceOffset = ComputePriceOffset();
            double tol = Tol();

            // Both sides' limit entries share this one test, so a close on either edge, or within
            // half a tick of it, blocks new limits on both sides.
            bool canLimit = IsCloseInsideBand();

            // LONG AT LOWER BAND 
            if (FiltersPassLong())
                ManageLongEntries(
                    limitPx: RoundToTick(_tubeLow - priceOffset),
                    stopPx:  RoundToTick(_tubeLow + priceOffset),
                    canLimit: canLimit,
                    canStop: (Close[0] < _tubeLow - tol)
                );
            else
                CancelLongSide();


            // SHORT: at UPPER band 
            if (FiltersPassShort())
                ManageShortEntries(
                    limitPx: RoundToTick(_tubeHigh + priceOffset),
                    stopPx:  RoundToTick(_tubeHigh - priceOffset),
                    canLimit: canLimit,
                    canStop: (Close[0] > _tubeHigh + tol)
                );
            else
                CancelShortSide();
        }

        /// <summary>
        /// Trend mode trades the upper band for longs and the lower band for shorts. With the close
        /// above the upper band, a long limit waits at high − offset; with the close below it, a
        /// long stop waits at high + offset. Example: high 103 and offset 0.5 give a limit of 102.5
        /// and a stop of 103.5. Shorts mirror this at the lower band.
        /// </summary>
        private void HandleEntriesTrend()
        {
            double priceOffset = ComputePriceOffset();
            double tol = Tol();

            if (FiltersPassLong())
                ManageLongEntries(
                    limitPx: RoundToTick(_tubeHigh - priceOffset),
                    stopPx: RoundToTick(_tubeHigh + priceOffset),
                    canLimit: (Close[0] > _tubeHigh + tol),
                    canStop: (Close[0] < _tubeHigh - tol)
                );
            else
                CancelLongSide();


            if (FiltersPassShort())
                ManageShortEntries(
                    limitPx: RoundToTick(_tubeLow + priceOffset),
                    stopPx: RoundToTick(_tubeLow - priceOffset),
                    canLimit: (Close[0] < _tubeLow - tol),
                    canStop: (Close[0] > _tubeLow + tol)
                );
            else
                CancelShortSide();
        }

        /// <summary>
        /// For each order type that is wanted and armed: during cooldown it only watches for canX
        /// turning false, which clears the flag. Otherwise it places the order when allowed and
        /// none exists, cancels it when no longer allowed, or reprices it when the wanted price has
        /// moved by more than half a tick. Types excluded by EntryStyle are cancelled at the end.
        /// </summary>
        private void ManageLongEntries(double limitPx, double stopPx, bool canLimit, bool canStop)
        {
            bool wantStop = EntryStyle != TubeEntryStyle.Limit;   // StopMarket or Both
            bool wantLimit = EntryStyle != TubeEntryStyle.StopMarket; // Limit or Both

            // stop-market
            if (wantStop && _armedStop)
            {
                if (_longStopCooldown)
                {
                    if (!canStop) _longStopCooldown = false;
                }
                else
                {
                    if (_longStop == null)
                    {
                        if (canStop) TryPlaceEntryLongStop(stopPx);
                    }
                    else
                    {
                        // The comparison uses the raw price, while TryPlaceEntryLongStop compares
                        // the sanitized one. An order already clamped next to the close is
                        // therefore kept when its sanitized price has not changed.
                        if (!canStop) CancelLongStop();
                        else if (Math.Abs(_longStop.StopPrice - stopPx) > Tol()) TryPlaceEntryLongStop(stopPx);
                    }
                }
            }

            // limit 
            if (wantLimit && _armedLimit)
            {
                if (_longLimitCooldown)
                {
                    if (!canLimit) _longLimitCooldown = false;
                }
                else
                {
                    if (_longLimit == null)
                    {
                        if (canLimit) TryPlaceEntryLongLimit(limitPx);
                    }
                    else
                    {
                        if (!canLimit) CancelLongLimit();
                        else if (Math.Abs(_longLimit.LimitPrice - limitPx) > Tol()) TryPlaceEntryLongLimit(limitPx);
                    }
                }
            }

            if (!wantLimit) CancelLongLimit();
            if (!wantStop) CancelLongStop();
        }

        /// <summary>
        /// Mirror of ManageLongEntries for the short order fields and cooldowns, with the same
        /// sequence and the same half-tick repricing rule.
        /// </summary>
        private void ManageShortEntries(double limitPx, double stopPx, bool canLimit, bool canStop)
        {
            bool wantStop = EntryStyle != TubeEntryStyle.Limit;   // StopMarket or Both
            bool wantLimit = EntryStyle != TubeEntryStyle.StopMarket; // Limit or Both

            // stop-market
            if (wantStop && _armedStop)
            {
                if (_shortStopCooldown)
                {
                    if (!canStop) _shortStopCooldown = false;
                }
                else
                {
                    if (_shortStop == null)
                    {
                        if (canStop) TryPlaceEntryShortStop(stopPx);
                    }
                    else
                    {
                        if (!canStop) CancelShortStop();
                        else if (Math.Abs(_shortStop.StopPrice - stopPx) > Tol()) TryPlaceEntryShortStop(stopPx);
                    }
                }
            }

            // limit
            if (wantLimit && _armedLimit)
            {
                if (_shortLimitCooldown)
                {
                    if (!canLimit) _shortLimitCooldown = false;
                }
                else
                {
                    if (_shortLimit == null)
                    {
                        if (canLimit) TryPlaceEntryShortLimit(limitPx);
                    }
                    else
                    {
                        if (!canLimit) CancelShortLimit();
                        else if (Math.Abs(_shortLimit.LimitPrice - limitPx) > Tol()) TryPlaceEntryShortLimit(limitPx);
                    }
                }
            }

            if (!wantLimit) CancelShortLimit();
            if (!wantStop) CancelShortStop();
        }

        /// <summary>
        /// Static targets and stops stay as placed at the fill. Only Dynamic modes, or TrailStop
        /// for the stop, recompute them each bar, and drawing then reads whatever levels are
        /// planned.
        /// </summary>
        private void UpdateOpenPosition()
        {
            // If no position, ensure all exit orders are cleared
            if (_posQty <= 0 || _posSide == 0)
            {
                CancelExitOrders();
                return;
            }

            // Recompute planned TP/SL if dynamic
            if (TargetMode == TubeTargetMode.Dynamic) UpdateDynamicTarget();
            if (StopMode == TubeStopMode.Dynamic || TrailStop) UpdateDynamicStop();

            // ---- Draw SL/TP connecting lines (CENTERED on the bar) ----
            DrawStopAndTargetLines();
        }

        /// <summary>
        /// Recomputes the target from the anchor using the live width, or the stored width if the
        /// tube has collapsed. It keeps the new level only if it moves toward the anchor, then
        /// keeps it at least one tick beyond the anchor. Example long: anchor 97 and 50% move from
        /// 100 to 99 when the width shrinks 6 → 4; a width of 8 gives 101, which is rejected.
        /// </summary>
        private void UpdateDynamicTarget()
        {
            double widthRef = _tubeWidth > 0 ? _tubeWidth : WidthFallback();
            double frac = Math.Max(0.0, TargetPercent / 100.0);
            double longT, shortT;
            ComputeTargets(frac, _entryAnchor, widthRef, out longT, out shortT);

            double candidate = RoundToTick(_posSide > 0 ? longT : shortT);

            // ----------- DynamicTarget: never loosen / only tighten ---------
            _plannedTarget = TightenTowardEntry(_plannedTarget, candidate);

            _plannedTarget = ClampTargetAwayFromEntry(_plannedTarget);


            // no replace if effectively unchanged
            if (_tp != null && Math.Abs(_plannedTarget - _tp.LimitPrice) <= Tol()) return;

            // The replacement cancels and resubmits, sized from LastPosition.Quantity rather than
            // from the _posQty used by the initial exits.
            if (_tp != null) CancelOrder(_tp);
            _tp = (_posSide > 0)
                ? SubmitOrder(Element: 0,
                              orderAction: OrderAction.Sell,
                              orderType: OrderType.Limit,
                              quantity: LastPosition.Quantity,
                              limitPrice: _plannedTarget,
                              stopPrice: 0,
                              signalName: string.Empty,
                              orderName: ExitLongProfit)
                : SubmitOrder(Element: 0,
                              orderAction: OrderAction.BuyToCover,
                              orderType: OrderType.Limit,
                              quantity: LastPosition.Quantity,
                              limitPrice: _plannedTarget,
                              stopPrice: 0,
                              signalName: string.Empty,
                              orderName: ExitShortProfit);
        }

        private void UpdateDynamicStop()
        {
            // Prefer current tube width; if collapsed (==0), use stored entry width
            double widthRef = (StopMode == TubeStopMode.Dynamic && _tubeWidth > 0)
                                ? _tubeWidth
                                : WidthFallback();
            // widthRef is the live width only in Dynamic mode with a positive tube; Static mode
            // with TrailStop uses WidthFallback's stored entry width.
            double frac = Math.Max(0.0, StopPercent / 100.0);
            double distBand = frac * widthRef;

            // 1) Band-derived stop (default)
            double planned = (_posSide > 0)
                ? RoundToTick(_entryAnchor - distBand)
                : RoundToTick(_entryAnchor + distBand);

            // 2) TrailStop (tighten-only): allow tighter of (band) and (close-derived)
            if (TrailStop)
            {
                // Example long: anchor 97 and distBand 6 give a band stop of 91; a close of 99.5
                // gives a trail level of 93.5, and the higher of the two wins.
                // ClampStopAwayFromEntry then caps a long stop at anchor minus one tick, so
                // trailing never lifts it to or past the anchor.
                double trailLevel = (_posSide > 0)
                    ? RoundToTick(Close[0] - distBand)
                    : RoundToTick(Close[0] + distBand);

                // Long: higher stop price is tighter; Short: lower stop price is tighter
                planned = (_posSide > 0)
                    ? Math.Max(planned, trailLevel)
                    : Math.Min(planned, trailLevel);
            }

            // 3) Never loosen on updates; only tighten while the trade is live
            _plannedStop = TightenTowardEntry(_plannedStop, planned);

            // 4) Respect Stop ≥ 1tick from entry anchor
            _plannedStop = ClampStopAwayFromEntry(_plannedStop);

            // 5) Skip replace if effectively unchanged
            if (_sl != null && Math.Abs(_plannedStop - _sl.StopPrice) <= Tol()) return;

            if (_sl != null) CancelOrder(_sl);
            _sl = (_posSide > 0)
                ? SubmitOrder(Element: 0,
                              orderAction: OrderAction.Sell,
                              orderType: OrderType.Stop,
                              quantity: LastPosition.Quantity,
                              limitPrice: 0,
                              stopPrice: _plannedStop,
                              signalName: string.Empty,
                              orderName: ExitLongStop)
                : SubmitOrder(Element: 0,
                              orderAction: OrderAction.BuyToCover,
                              orderType: OrderType.Stop,
                              quantity: LastPosition.Quantity,
                              limitPrice: 0,
                              stopPrice: _plannedStop,
                              signalName: string.Empty,
                              orderName: ExitShortStop);
        }


        // helper to read stored entry width with fallback
        private double WidthFallback() => (_entryTubeWidth > 0.0) ? _entryTubeWidth : _tubeWidth;


        /// <summary>
        /// Keeps the target at least one tick on the profit side of the anchor. With tick 0.25 and
        /// anchor 97, a long target of 97 becomes 97.25 and a short one becomes 96.75, so
        /// TargetPercent 0 gives a one-tick target.
        /// </summary>
        private double ClampTargetAwayFromEntry(double target)
        {
            return (_posSide > 0) ? Math.Max(target, _entryAnchor + OneTick())
                                  : Math.Min(target, _entryAnchor - OneTick());
        }

        /// <summary>
        /// Keeps the stop at least one tick on the loss side of the anchor. With tick 0.25 and
        /// anchor 97, a long stop is at most 96.75 and a short stop at least 97.25, so StopPercent
        /// 0 gives a one-tick stop.
        /// </summary>
        private double ClampStopAwayFromEntry(double stop)
        {
            return (_posSide > 0) ? Math.Min(stop, _entryAnchor - OneTick())
                                  : Math.Max(stop, _entryAnchor + OneTick());
        }

        // ---------- Dynamic target/stop helpers ----------
        private void ComputeTargets(double frac, double entryAnchor, double widthRef, out double longTarget, out double shortTarget)
        {
            // A negative fraction or width is floored at zero; both targets then equal the anchor
            // until the clamp moves them one tick away.
            double dist = Math.Max(0.0, frac) * Math.Max(0.0, widthRef);
            longTarget = entryAnchor + dist;
            shortTarget = entryAnchor - dist;
        }

        /// <summary>
        /// Compares absolute distances to the anchor, so for stop and target alike the plan can
        /// only step closer to entry, and only by more than half a tick at a time. A NaN current
        /// plan simply takes the candidate.
        /// </summary>
        private double TightenTowardEntry(double currentPlanned, double candidate)
        {
            // If we don't have a planned level yet, accept candidate as initial.
            if (double.IsNaN(currentPlanned))
                return candidate;

            double curDist = Math.Abs(currentPlanned - _entryAnchor);
            double newDist = Math.Abs(candidate - _entryAnchor);

            // Accept as the new level only if it's strictly closer to entry.
            return (newDist < curDist - Tol()) ? candidate : currentPlanned;
        }

        //--------------- Order Helpers ---------------
        private bool TryPlaceEntryLongLimit(double price)
        {
            // The desired price is first forced onto the valid side of the close. If the existing
            // order already sits there within half a tick, it is kept and reported as placed.
            double safePx = SanitizeBuyLimit(price);
            if (_longLimit != null && Math.Abs(_longLimit.LimitPrice - safePx) <= Tol()) return true;
            bool had = (_longLimit != null);
            // The age is saved before CancelLongLimit zeroes it. Repricing an existing order keeps
            // its KeepOrderBars age, while a brand-new order starts at 0.
            int prev = _longLimitBars;
            CancelLongLimit();
            _longLimit = SubmitOrder(Element: 0,
                                       orderAction: OrderAction.Buy,
                                       orderType: OrderType.Limit,
                                       quantity: PosSize,
                                       limitPrice: safePx,
                                       stopPrice: 0,
                                       signalName: string.Empty,
                                       orderName: EnterLongName);
            _longLimitBars = had ? prev : 0;
            return _longLimit != null;
        }

        private bool TryPlaceEntryLongStop(double trigger)
        {
            // Same flow as the long limit, with the trigger forced at least one tick above the
            // close.
            double t = SanitizeBuyStop(trigger);
            if (_longStop != null && Math.Abs(_longStop.StopPrice - t) <= Tol()) return true;
            bool had = (_longStop != null);
            int prev = _longStopBars;
            CancelLongStop();
            _longStop = SubmitOrder(Element: 0,
                                      orderAction: OrderAction.Buy,
                                      orderType: OrderType.Stop,
                                      quantity: PosSize,
                                      limitPrice: 0,
                                      stopPrice: t,
                                      signalName: string.Empty,
                                      orderName: EnterLongName);
            _longStopBars = had ? prev : 0;
            return _longStop != null;
        }

        private bool TryPlaceEntryShortLimit(double price)
        {
            // Same flow as the long limit, with the price forced at least one tick above the
            // close.
            double safePx = SanitizeSellShortLimit(price);
            if (_shortLimit != null && Math.Abs(_shortLimit.LimitPrice - safePx) <= Tol()) return true;
            bool had = (_shortLimit != null);
            int prev = _shortLimitBars;
            CancelShortLimit();
            _shortLimit = SubmitOrder(Element: 0,
                                        orderAction: OrderAction.SellShort,
                                        orderType: OrderType.Limit,
                                        quantity: PosSize,
                                        limitPrice: safePx,
                                        stopPrice: 0,
                                        signalName: string.Empty,
                                        orderName: EnterShortName);
            _shortLimitBars = had ? prev : 0;
            return _shortLimit != null;
        }

        private bool TryPlaceEntryShortStop(double trigger)
        {
            // Same flow as the long limit, with the trigger forced at least one tick below the
            // close.
            double t = SanitizeSellShortStop(trigger);
            if (_shortStop != null && Math.Abs(_shortStop.StopPrice - t) <= Tol()) return true;
            bool had = (_shortStop != null);
            int prev = _shortStopBars;
            CancelShortStop();
            _shortStop = SubmitOrder(Element: 0,
                                       orderAction: OrderAction.SellShort,
                                       orderType: OrderType.Stop,
                                       quantity: PosSize,
                                       limitPrice: 0,
                                       stopPrice: t,
                                       signalName: string.Empty,
                                       orderName: EnterShortName);
            _shortStopBars = had ? prev : 0;
            return _shortStop != null;
        }

        private void CancelLongLimit()
        {
            // Clearing the field and age even when nothing is pending lets the cancel helpers be
            // called unconditionally.
            if (_longLimit != null) CancelOrder(_longLimit);
            _longLimit = null;
            _longLimitBars = 0;
        }

        private void CancelLongStop()
        {
            if (_longStop != null) CancelOrder(_longStop);
            _longStop = null;
            _longStopBars = 0;
        }

        private void CancelShortLimit()
        {
            if (_shortLimit != null) CancelOrder(_shortLimit);
            _shortLimit = null;
            _shortLimitBars = 0;
        }

        private void CancelShortStop()
        {
            if (_shortStop != null) CancelOrder(_shortStop);
            _shortStop = null;
            _shortStopBars = 0;
        }

        private void CancelLongSide() { CancelLongLimit(); CancelLongStop(); }
        private void CancelShortSide() { CancelShortLimit(); CancelShortStop(); }
        /// <summary>
        /// Entry cancels leave arming flags and cooldowns untouched; callers that need a fresh
        /// start clear those themselves.
        /// </summary>
        private void CancelEntryOrders() { CancelLongSide(); CancelShortSide(); }

        /// <summary>
        /// Also resets both planned levels to NaN, so the next position's tighten-only logic starts
        /// from scratch.
        /// </summary>
        private void CancelExitOrders()
        {
            if (_tp != null) CancelOrder(_tp);
            if (_sl != null) CancelOrder(_sl);
            _tp = null;
            _sl = null;
            _plannedTarget = double.NaN;
            _plannedStop = double.NaN;
        }

        //--------------- Utilities ---------------
        private double Tol() => (TickSize > 0 ? TickSize * 0.5 : 1e-9);
        /// <summary>
        /// Rounds to the nearest tick multiple using Math.Round's default to-even rule at
        /// midpoints. With tick 0.25, 100.125 is 400.5 ticks → 400 → 100.0, while 100.375 is 401.5
        /// → 402 → 100.5. With no positive tick size the price is returned unchanged.
        /// </summary>
        private double RoundToTick(double price) => (TickSize > 0 ? (System.Math.Round(price / TickSize) * TickSize) : price);

        /// <summary>
        /// Runs on every processed bar, even when HandleEntriesAndExits returned early. With
        /// KeepOrderBars 3, an order placed on bar N shows ages 1, 2, 3 on bars N to N+2 and is
        /// cancelled on N+3 with its cooldown set.
        /// </summary>
        private void HandleKeepOrderTimeouts()
        {
            if (KeepOrderBars <= 0) return;

            if (_longLimit != null && ++_longLimitBars > KeepOrderBars)
            { CancelLongLimit(); _longLimitCooldown = true; }

            if (_longStop != null && ++_longStopBars > KeepOrderBars)
            { CancelLongStop(); _longStopCooldown = true; }

            if (_shortLimit != null && ++_shortLimitBars > KeepOrderBars)
            { CancelShortLimit(); _shortLimitCooldown = true; }

            if (_shortStop != null && ++_shortStopBars > KeepOrderBars)
            { CancelShortStop(); _shortStopCooldown = true; }
        }

        // --- Safe, next-tick submission helpers ---
        private double OneTick() => (TickSize > 0 ? TickSize : 1e-9);
        /// <summary>
        /// The last close stands in for the market price in every sanitizer and in the entry
        /// offset.
        /// </summary>
        private double Mkt() => Close[0];

        /// <summary>
        /// Example with tick 0.25 and close 100: desired 100.6 becomes 99.75, and desired 98.1
        /// rounds to 98.0. The final check catches rounding that lands back on or above the close.
        /// </summary>
        private double SanitizeBuyLimit(double desired)
        {
            // Must be strictly below market
            double px = System.Math.Min(desired, Mkt() - OneTick());
            px = RoundToTick(px);               // snap to tick
            if (px >= Mkt()) px = RoundToTick(Mkt() - OneTick()); // extra safety
            return px;
        }

        /// <summary>
        /// Example with tick 0.25 and close 100: desired 99 becomes 100.25, and desired 101.1
        /// rounds to 101.0.
        /// </summary>
        private double SanitizeSellShortLimit(double desired)
        {
            // Must be strictly above market
            double px = System.Math.Max(desired, Mkt() + OneTick());
            px = RoundToTick(px);
            if (px <= Mkt()) px = RoundToTick(Mkt() + OneTick());
            return px;
        }

        /// <summary>
        /// Example with tick 0.25 and close 100: desired 99.5 becomes 100.25, so the trigger always
        /// sits above the close.
        /// </summary>
        private double SanitizeBuyStop(double desired)
        {
            // Buy stop must be strictly above market
            double trg = System.Math.Max(desired, Mkt() + OneTick());
            trg = RoundToTick(trg);
            if (trg <= Mkt()) trg = RoundToTick(Mkt() + OneTick());
            return trg;
        }

        /// <summary>
        /// Example with tick 0.25 and close 100: desired 100.5 becomes 99.75, so the trigger always
        /// sits below the close.
        /// </summary>
        private double SanitizeSellShortStop(double desired)
        {
            // Sell-short stop must be strictly below market
            double trg = System.Math.Min(desired, Mkt() - OneTick());
            trg = RoundToTick(trg);
            if (trg >= Mkt()) trg = RoundToTick(Mkt() - OneTick());
            return trg;
        }


        //--------------- Execution/Order ---------------
        public override void OnOrderUpdate(Order order)
        {
            // Only complete fills are acted on. Fills are routed from this callback in real time
            // and from OnExecutionUpdate on historical bars, so in each state only one of the two
            // callbacks routes them.
            if (order.OrderState != OrderState.Filled) return;

            if (State == State.Realtime)
                RouteFill(order);
        }

        public override void OnExecutionUpdate(Order order)
        {

            if (order.OrderState != OrderState.Filled) return;

            if (State == State.Historical)
                RouteFill(order);
        }

        /// <summary>
        /// Dispatches on the order name set at submission; any name other than the six known ones
        /// is ignored.
        /// </summary>
        private void RouteFill(Order order)
        {
            string name = order.Name;

            switch (name)
            {
                case EnterLongName:
                case EnterShortName:
                    HandleEntryFill(order);
                    break;

                case ExitLongProfit:
                case ExitShortProfit:
                case ExitLongStop:
                case ExitShortStop:
                    HandleExitFill();
                    break;
            }
        }


        private void HandleEntryFill(Order order)
        {
            string orderName = order.Name;
            // Any accepted entry cancels the opposite pending entries
            CancelEntryOrders();

            // A fill clears cooldown flags on both sides (so a future re-price is allowed)
            _longLimitCooldown = _longStopCooldown = _shortLimitCooldown = _shortStopCooldown = false;

            // Disarm the side that filled until the tube re-arms
            if (order.OrderType == OrderType.Limit) _armedLimit = false;
            else if (order.OrderType == OrderType.Stop) _armedStop = false;

            // Set position state (no immediate exits here)
            _inPosition = true;
            // The side comes from the entry name, and quantity and average price come from the
            // filled order. The anchor for exits is rebuilt from the band edges rather than taken
            // from the fill price.
            _posSide = (orderName == EnterLongName) ? 1 : -1;
            _posQty = order.Quantity;
            _posAvg = order.FillPrice;
            _entryAnchor = ComputeEntryAnchorAtFill(orderName, order);

            // Capture tube width at entry for DynamicT/DynamicS
            _entryTubeWidth = _tubeWidth;

            // Create ONE initial TP and ONE initial SL anchored at entry
            PlaceInitialExits();
        }

        /// <summary>
        /// Both exits use WidthFallback, which here returns the width just stored at the fill
        /// whenever it is positive. Example long: anchor 97, width 6, Target 100% and Stop 100%
        /// give a target of 103 and a stop of 91.
        /// </summary>
        private void PlaceInitialExits()
        {
            double widthRef = WidthFallback();

            PlaceInitialTarget(widthRef);
            PlaceInitialStop(widthRef);
        }

        private void PlaceInitialTarget(double widthRef)
        {
            // The target is rounded to a tick, clamped one tick beyond the anchor, and sized by
            // _posQty, the filled quantity.
            double frac = Math.Max(0.0, TargetPercent / 100.0);
            double longT, shortT;
            ComputeTargets(frac, _entryAnchor, widthRef, out longT, out shortT);

            _plannedTarget = RoundToTick(_posSide > 0 ? longT : shortT);
            _plannedTarget = ClampTargetAwayFromEntry(_plannedTarget);

            _tp = (_posSide > 0)
                ? SubmitOrder(Element: 0,
                              orderAction: OrderAction.Sell,
                              orderType: OrderType.Limit,
                              quantity: _posQty,
                              limitPrice: _plannedTarget,
                              stopPrice: 0,
                              signalName: string.Empty,
                              orderName: ExitLongProfit)
                : SubmitOrder(Element: 0,
                              orderAction: OrderAction.BuyToCover,
                              orderType: OrderType.Limit,
                              quantity: _posQty,
                              limitPrice: _plannedTarget,
                              stopPrice: 0,
                              signalName: string.Empty,
                              orderName: ExitShortProfit);
        }

        private void PlaceInitialStop(double widthRef)
        {
            // The stop distance is StopPercent of the width on the losing side of the anchor; e.g.
            // StopPercent 50, width 6 and a short anchor of 103 give a stop of 106.
            double frac = Math.Max(0.0, StopPercent / 100.0);
            double dist = frac * widthRef;

            _plannedStop = (_posSide > 0) ? RoundToTick(_entryAnchor - dist)
                                          : RoundToTick(_entryAnchor + dist);
            _plannedStop = ClampStopAwayFromEntry(_plannedStop);

            _sl = (_posSide > 0)
                ? SubmitOrder(Element: 0,
                              orderAction: OrderAction.Sell,
                              orderType: OrderType.Stop,
                              quantity: _posQty,
                              limitPrice: 0,
                              stopPrice: _plannedStop,
                              signalName: string.Empty,
                              orderName: ExitLongStop)
                : SubmitOrder(Element: 0,
                              orderAction: OrderAction.BuyToCover,
                              orderType: OrderType.Stop,
                              quantity: _posQty,
                              limitPrice: 0,
                              stopPrice: _plannedStop,
                              signalName: string.Empty,
                              orderName: ExitShortStop);
        }

        private void HandleExitFill()
        {
            // Any exit fill flattens the position: cancel the remaining exit, cancel entries, and reset state
            CancelExitOrders();
            CancelEntryOrders();

            // Clear cooldown flags
            _longLimitCooldown = _longStopCooldown = _shortLimitCooldown = _shortStopCooldown = false;

            // Reset position state
            _inPosition = false;
            _posSide = 0;
            _posQty = 0;
            _posAvg = 0;
            _entryAnchor = 0;
            // Clearing the drawing cache makes the next position's first segments start flat
            // instead of joining the old levels.
            _prevTP = double.NaN;
            _prevSL = double.NaN;
        }

        /// <summary>
        /// Same shrunken-band test as the close-inside check in ShouldRearm, used by Flat mode to
        /// allow limit entries.
        /// </summary>
        private bool IsCloseInsideBand()
        {
            double tol = Tol();
            return Close[0] <= _tubeHigh - tol && Close[0] >= _tubeLow + tol;
        }


        /// <summary>
        /// Each bar adds two new line objects: one for the TP and one for the SL, each running from
        /// the previous bar's level to the current one. Together they trace both levels step by
        /// step over the trade.
        /// </summary>
        private void DrawStopAndTargetLines()
        {
            // Only draw while a position is open and ENABLED
            if (!DrawStopLossAndTargets) return;
            if (!_inPosition) return;
            if (double.IsNaN(_plannedStop) || double.IsNaN(_plannedTarget)) return;
            if (CurrentBar < 1) return;

            // Previous level for a segment ENDPOINT (start = current bar)
            double prevTP = double.IsNaN(_prevTP) ? _plannedTarget : _prevTP;
            // The bar number in the tag makes every segment unique, so earlier segments are not
            // overwritten.
            string tpTag = "TubeFusion.TP." + CurrentBar.ToString();
            Draw.Line((DrawBranch)this, tpTag, 1, prevTP, 0, _plannedTarget, Brushes.LimeGreen,
                      2, DashStyles.Solid, false);

            double prevSL = double.IsNaN(_prevSL) ? _plannedStop : _prevSL;
            string slTag = "TubeFusion.SL." + CurrentBar.ToString();
            Draw.Line((DrawBranch)this, slTag, 1, prevSL, 0, _plannedStop, Brushes.Red,
                      2, DashStyles.Solid, false);



            // Update cache
            _prevTP = _plannedTarget;
            _prevSL = _plannedStop;
        }

        //--------------- Market Filters ---------------
        private double BandPercent()
        {
            // Same ratio as PublishTubePercent, but divided by the signed lower band and without
            // the near-zero guard; it returns NaN when there is no tube.
            if (_tubeWidth <= 0) return double.NaN;
            // width in % of low edge
            return ((_tubeHigh - _tubeLow) / _tubeLow) * 100.0;
        }

        private bool TubePctPass()
        {
            // With either bound enabled, a bar without a tube fails. Both bounds are inclusive:
            // Min 1 and Max 5 pass 1.0 and 5.0 but not 5.01.
            if (!UseMinTubePct && !UseMaxTubePct) return true;
            double pct = BandPercent();
            if (double.IsNaN(pct)) return false; // no tube -> fail if any filter enabled
            if (UseMinTubePct && pct < MinTubePct) return false;
            if (UseMaxTubePct && pct > MaxTubePct) return false;
            return true;
        }

        private bool MacdReady()
        {
            // The direction test reads index [1], which needs at least one earlier bar.
            return (_macdLine != null && _macdSignal != null && CurrentBar >= 1);
        }

        // Long side MACD check
        private bool MacdPassLong()
        {
            // Enabled checks are ANDed. With Stack and Value on, MACD 0.4 over signal 0.3 passes,
            // but MACD −0.1 over signal −0.2 fails the value check. With no check enabled the
            // result is true before readiness is looked at.
            bool pass = true;
            if (!MacdUseStack && !MacdUseDirection && !MacdUseValue)
                return true; 
            if (!MacdReady()) return false;

            double macd = _macdLine[0];
            double sig = _macdSignal[0];
            double prevMacd = _macdLine[1];

            if (MacdUseStack) pass &= (macd > sig);
            if (MacdUseDirection) pass &= (macd > prevMacd);       // Up vs Down (simple)
            if (MacdUseValue) pass &= (macd > 0.0);
            return pass;
        }

        // Short side MACD check (mirror)
        private bool MacdPassShort()
        {
            // Mirror of the long check: MACD below signal, falling, and below zero, each applied
            // only if enabled.
            bool pass = true;
            if (!MacdUseStack && !MacdUseDirection && !MacdUseValue)
                return true;
            if (!MacdReady()) return false;

            double macd = _macdLine[0];
            double sig = _macdSignal[0];
            double prevMacd = _macdLine[1];

            if (MacdUseStack) pass &= (macd < sig);
            if (MacdUseDirection) pass &= (macd < prevMacd);       // Down vs Up (simple)
            if (MacdUseValue) pass &= (macd < 0.0);
            return pass;
        }

        // Gate entries based on filters
        private bool FiltersPassLong()
        {

            // Tube percent and MACD must both pass. InverseFilters flips the combined result, so
            // with no filter enabled at all it turns every pass into a block for this side.
            bool filter = TubePctPass() && MacdPassLong();

            if (InverseFilters)
                return !filter;

            return filter;
        }

        private bool FiltersPassShort()
        {

            // Same combination for shorts, using the mirrored MACD check.
            bool filter = TubePctPass() && MacdPassShort();

            if (InverseFilters)
                return !filter;

            return filter;
        }


        //--------------- Entry offset (percent → price) ---------------
        private double ComputePriceOffset()
        {
            // Percent of the current close, with the price floored at one tick; a close of 200 and
            // a setting of 0.5 give 200 × 0.005 = 1.0. Within a bar, the same offset is used for
            // both edges and both order types.
            double price = Math.Max(Math.Abs(Mkt()), (TickSize > 0 ? TickSize : 1e-9));
            double fraction = Math.Max(0.0, EntryOffsetPercent) / 100.0; // 0.10 => 10%
            return price * fraction;
        }

        /// <summary>
        /// Rebuilds the price the entry would have been placed at, from the regime, band edges and
        /// offset current when the fill is reported, using the same edge ± offset formulas as the
        /// Flat and Trend handlers. Neither the sanitizing clamp nor the order's own price is
        /// consulted. Example: a Trend long stop with high 103 and offset 0.5 gives an anchor of
        /// 103.5.
        /// </summary>
        private double ComputeEntryAnchorAtFill(string orderName, Order order)
        {
            // Determine which mode produced this order at submit time:
            // Trend => Long pending near High, Short near Low
            // Flat  => Long pending near Low, Short near High
            TubeMarketType mode = ResolveMarketType();
            bool isTrend = (mode == TubeMarketType.Trend);

            // Offset at submit time (same as used when placing)
            double priceOffset = ComputePriceOffset();

            if (orderName == EnterLongName)
            {
                double baseEdge = isTrend ? _tubeHigh : _tubeLow;
                // Limit orders execute at/below limit; Stop orders slightly above
                if (order.OrderType == OrderType.Limit)
                    return RoundToTick(baseEdge - priceOffset);
                else
                    return RoundToTick(baseEdge + priceOffset);
            }
            else // Enter Short
            {
                double baseEdge = isTrend ? _tubeLow : _tubeHigh;
                if (order.OrderType == OrderType.Limit)
                    return RoundToTick(baseEdge + priceOffset);
                else
                    return RoundToTick(baseEdge - priceOffset);
            }
        }


        private void HandleModeChangeIfAny(TubeMarketType currentMode)
        {
            // The first call only records the regime. After that, a change cancels all pending
            // entries, disarms both types and clears ages and cooldowns. Because UpdateRearmState
            // has already run this bar, re-entry in the new regime waits at least until the next
            // bar meets the re-arm condition. With a fixed MarketType the mode never changes.
            if (_lastResolvedMode == TubeMarketType.Auto)
            {
                _lastResolvedMode = currentMode; // establish baseline
                return;
            }
            if (currentMode != _lastResolvedMode)
            {
                // Drop any stale entries and require re-arm before re-entering
                CancelEntryOrders();
                _armedLimit = false;
                _armedStop = false;

                // Clear per-order bar counters and cooldowns
                _longLimitBars = _longStopBars = _shortLimitBars = _shortStopBars = 0;
                _longLimitCooldown = _longStopCooldown = _shortLimitCooldown = _shortStopCooldown = false;

                _lastResolvedMode = currentMode;
            }
        }

        // Reset all volatile/runtime fields so no state survives across runs or
        // chart switches.  Called once at Active state before AddIndicators().
        private void ResetRuntimeFields()
        {
            _armedLimit = true;
            _armedStop = true;

            _tubeMid = _tubeHigh = _tubeLow = _tubeWidth = 0.0;
            _entryTubeWidth = 0.0;

            // Auto marks that no baseline regime has been recorded yet for HandleModeChangeIfAny.
            _lastResolvedMode = TubeMarketType.Auto;
            _warmupRemaining = 0;
            _prevWidthPositive = false;

            _tp = null; _sl = null;
            _longLimit = _longStop = null;
            _shortLimit = _shortStop = null;

            _longLimitBars = _longStopBars = _shortLimitBars = _shortStopBars = 0;
            _longLimitCooldown = _longStopCooldown = _shortLimitCooldown = _shortStopCooldown = false;

            _inPosition = false; _posSide = 0; _posQty = 0; _posAvg = 0; _entryAnchor = 0;
            _plannedTarget = _plannedStop = double.NaN;

            // A fresh queue drops any closes left from a previous run, so the standard-deviation
            // window starts empty together with its sums.
            _sdq = new Queue<double>();
            _sdSum = _sdSumSq = 0.0;

            _prevTP = double.NaN;
            _prevSL = double.NaN;
        }

    }



}
