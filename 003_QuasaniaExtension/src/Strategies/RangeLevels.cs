/*
 * Trades around the high and low of a daily time window. A DayOfWeekSession indicator supplies the
 * levels, and OnBarUpdate detects when the window closes, then arms a long and a short entry. The
 * chosen entry type places limit or stop orders at or beyond those levels until the trading period
 * ends. The period runs from a window's close to the next window's open, or with
 * ExtendTradingPeriod through the next window up to its last bar. Fills reach ManageOrders through
 * OnOrderUpdate in real time and OnExecutionUpdate in history. ManageOrders routes them by order
 * name to cancel the opposite entry, place a range-based stop and target, or re-arm after an exit,
 * and a per-bar break-even check can then replace the stop.
 */
using System;
using System.ComponentModel;
using Quasania.Core.Attributes;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Custom.Indicators.Default;

namespace Quasania.Extension.Strategies
{
    /// <summary>
    /// The per-bar logic is a state machine over the private fields below, which session detection,
    /// entry placement and fill handling set and clear. Each path that cancels entry orders also
    /// clears the matching placed flags and bar counters, so a side can be placed again.
    /// </summary>
    public class RangeLevels : StrategyExtension
    {
        

        /// <summary>
        /// Appended to StrategyName for the display name and also stored as Version in SetDefaults,
        /// so its leading space appears in both.
        /// </summary>
        private const string SystemVersion = " V1.2";
        private const string StrategyName = "Range Levels";
        /// <summary>
        /// Parsed with new Guid in SetDefaults, so the string must keep a valid GUID format or that
        /// call throws when defaults are set.
        /// </summary>
        private const string StrategyGuid = "D986B0FB-AB05-46D4-8023-5D5C4E95F885";

        /// <summary>
        /// These constants are the GroupName values of the Display attributes below; the Category
        /// attributes on the same properties use separate string literals.
        /// </summary>
        private const string IndicatorSettings = "Indicator Settings";
        private const string SessionParameters = "Session Parameters";
        private const string EntrySettings = "Entry Settings";
        private const string ExitSettings = "Exit Settings";
        private const string FilterParameters = "Filter Parameters";
        private const string MiscellaneousParameters = "Miscellaneous Parameters";

        // ---- private state ------------------------------------------------
        private DayOfWeekSession _sessionRanges;

        /// <summary>
        /// Set true only in HandleExtremesConfirmed and cleared at the end of a trading period, on
        /// a deselected weekday and during warmup. Entries and skip tracking require it together
        /// with _tradingSessionOpen.
        /// </summary>
        private bool _sessionTradeReady;
        /// <summary>
        /// Per-side permission to place one entry order. It is cleared as soon as that side's order
        /// is submitted or any entry fills, and restored only by HandleExtremesConfirmed or
        /// TryRearm.
        /// </summary>
        private bool _armedLong;
        private bool _armedShort;
        /// <summary>
        /// True while a submitted entry order for that side is being kept; it makes
        /// HandleKeepOrderBarsTimeout count bars and blocks a second placement on that side.
        /// </summary>
        private bool _entryLongPlaced;
        private bool _entryShortPlaced;
        /// <summary>
        /// Bars counted since the side's entry order was placed, compared with KeepOrderBars;
        /// zeroed on placement, timeout, cancel and fill.
        /// </summary>
        private int _entryLongPlacedBars;
        private int _entryShortPlacedBars;
        /// <summary>
        /// Marks the open trading period; TryRearm and the trade gates check it, so exits that fill
        /// after the period closes do not re-arm entries.
        /// </summary>
        private bool _tradingSessionOpen;

        /// <summary>
        /// Set once ReplaceStopWithBreakEven has run; cleared on each new entry fill, on returning
        /// flat, and when a window confirms while flat.
        /// </summary>
        private bool _breakevenApplied;
        /// <summary>
        /// Fill price of the current entry; 0.0 means no known entry, and ShouldEvaluateBreakEven
        /// skips the break-even rule in that case.
        /// </summary>
        private double _entryPrice;
        /// <summary>
        /// Last stop price computed; read by the stop submit helpers and by IsStopTightening to
        /// compare a break-even stop with the current one.
        /// </summary>
        private double _stop;
        /// <summary>
        /// Last target price, computed in PlaceInitialExits and read by PlaceLimitProfitExitOrder.
        /// </summary>
        private double _profit;

        /// <summary>
        /// Set in HandleExtremesConfirmed from the sign of the indicator's Signal[0] and read only
        /// by PassesDirectionFilter.
        /// </summary>
        private int _lastSessionDir; // last session direction: -1=bear, 0=flat, 1=bull
        private bool _hasStartOpen; // captured at session open
        /// <summary>
        /// Filled in HandleExtremesConfirmed from the Open of the bar where the window's end is
        /// detected, and only when StartPosFilter is not Ignore; PassesStartPositionFilter fails
        /// while _hasStartOpen is false.
        /// </summary>
        private double _startOpen; // Open[0] at session open

        // Track consecutive non-touch cycles for each side
        private int _skipRemainingHigh;
        /// <summary>
        /// Both counters start at SkipSignals when a window confirms and are decremented by
        /// UpdateSkipCycles; a side's skip-gated entries wait until its counter reaches 0.
        /// </summary>
        private int _skipRemainingLow;

        /// <summary>
        /// Set when a close crosses beyond that edge and cleared when a later close is back inside
        /// the range, which counts one cycle for that side.
        /// </summary>
        private bool _waitInsideAfterHigh; // armed -> waiting to go back inside
        private bool _waitInsideAfterLow;

        // How many entries have we used in the current trading period
        private int _tradesThisTradingSession;

        /// <summary>
        /// IsSessionEnd returns false when the computed window end equals this value; it starts at
        /// DateTime.MinValue.
        /// </summary>
        DateTime _lastProcessedSessionEnd = System.DateTime.MinValue;
        /// <summary>
        /// References to orders returned by SubmitOrder. The entry references are tested for null
        /// right after submitting to decide whether the side counts as placed. The exit references
        /// are cancelled when the opposite exit fills or the period closes.
        /// </summary>
        private Order _entryOrderLong;
        private Order _entryOrderShort;
        private Order _exitProfitOrder;
        private Order _exitStopOrder;
        private Order _exitMarketOrder;

        // ---- config enums -------------------------------------------------
        public enum RangeLevelsOrderTypes : int
        {
            /// <summary>
            /// BounceLimit and BreakOutStopMarket place orders while the close is inside the range:
            /// limit buys at the low and sells at the high, or stop buys at the high and sells at
            /// the low. BreakOutLimit and BounceStopMarket place only on the bar whose close
            /// crosses an edge: a limit in the crossing direction at that edge, or a stop against
            /// it.
            /// </summary>
            BounceLimit = 0,
            BounceStopMarket = 1,
            BreakOutLimit = 2,
            BreakOutStopMarket = 3,
        }

        /// <summary>
        /// Ignore lets both sides trade. SessionDirection allows only the side matching the
        /// confirmed window's sign, and InverseSessionDirection only the opposite side; a zero sign
        /// lets both through.
        /// </summary>
        public enum SessionDirectionFilter
        {
            Ignore = 0,
            SessionDirection = 1,
            InverseSessionDirection = 2,
        }

        /// <summary>
        /// Bands for where the captured open sits in the range, measured from the low: Bottom below
        /// 25%, Middle 25% to 75%, Top above 75%, TopBottom either outer band.
        /// </summary>
        public enum StartPosition : int
        {
            Ignore = 0,
            Middle = 1,
            Top = 2,
            Bottom = 3,
            TopBottom = 4,
        }

        /// <summary>
        /// ManageOrders classifies fills by comparing the order name with these strings, so each
        /// name must stay distinct from every other order name here.
        /// </summary>
        private const string EnterLongName = "Enter Long";
        private const string EnterShortName = "Enter Short";
            
        private const string ExitLongStopName = "Stop Long";
        private const string ExitShortStopName = "Stop Short";
        /// <summary>
        /// Break-even stops carry their own names, but IsStopFill treats them like ordinary stops,
        /// so their fills cancel the target the same way.
        /// </summary>
        private const string ExitLongStopBreakEvenName = "Stop Long At Break Even";
        private const string ExitShortStopBreakEvenName = "Stop Short At Break Even";
        
        private const string ExitLongProfitName = "Target-Long";
        private const string ExitShortProfitName = "Target-Short";

        /// <summary>
        /// Names for the end-of-period market closes; their fills cancel both exits and any entry
        /// orders.
        /// </summary>
        private const string MarketCloseLong = "Exit Long Market";
        private const string MarketCloseShort = "Exit Short Market";

        /// <summary>
        /// The weekday toggles are read by IsSelectedWeekday, which gates both window detection and
        /// IsAllowedToday; they are also passed to the session indicator at Configure.
        /// </summary>
        [QuasaniaProperty]
        [Category("Indicator Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Use Monday", GroupName = SessionParameters, Order = 12)]
        public bool UseMon { get; set; }

        [QuasaniaProperty]
        [Category("Indicator Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Use Tuesday", GroupName = SessionParameters, Order = 13)]
        public bool UseTue { get; set; }

        [QuasaniaProperty]
        [Category("Indicator Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Use Wednesday", GroupName = SessionParameters, Order = 14)]
        public bool UseWed { get; set; }

        [QuasaniaProperty]
        [Category("Indicator Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Use Thursday", GroupName = SessionParameters, Order = 15)]
        public bool UseThu { get; set; }

        [QuasaniaProperty]
        [Category("Indicator Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Use Friday", GroupName = SessionParameters, Order = 16)]
        public bool UseFri { get; set; }

        [QuasaniaProperty]
        [Category("Indicator Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Use Saturday", GroupName = SessionParameters, Order = 17)]
        public bool UseSat { get; set; }

        [QuasaniaProperty]
        [Category("Indicator Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Use Sunday", GroupName = SessionParameters, Order = 18)]
        public bool UseSun { get; set; }

        /// <summary>
        /// The window start is compared by hour and minute and is built on each bar's own calendar
        /// day.
        /// </summary>
        [QuasaniaProperty]
        [Category("Indicator Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Start Hour", GroupName = SessionParameters, Order = 19)]
        public int StartHour { get; set; }

        [QuasaniaProperty]
        [Category("Indicator Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Start Minute", GroupName = SessionParameters, Order = 20)]
        public int StartMinute { get; set; }

        /// <summary>
        /// The window end is built on the same calendar day as the start and is exclusive for
        /// detection. An end at or before the start gives an empty window, so no window ever
        /// confirms.
        /// </summary>
        [QuasaniaProperty]
        [Category("Indicator Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "End Hour", GroupName = SessionParameters, Order = 21)]
        public int EndHour { get; set; }

        [QuasaniaProperty]
        [Category("Indicator Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "End Minute", GroupName = SessionParameters, Order = 22)]
        public int EndMinute { get; set; }

        // Entry settings
        [QuasaniaProperty]
        [Category("Entry Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Position Size", Order = 51, GroupName = EntrySettings)]
        public double PosSize { get; set; }

        /// <summary>
        /// Bars an unfilled entry order may stay working before HandleKeepOrderBarsTimeout cancels
        /// it. Counting starts on the bar after placement, so a value of 0 or less cancels the
        /// order on that first bar.
        /// </summary>
        [QuasaniaProperty]
        [Category("Entry Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Keep Order Bars", Order = 55, GroupName = EntrySettings)]
        public int KeepOrderBars { get; set; }

        /// <summary>
        /// Selects the placement routine in InitialEntryHandler, whether placement needs the close
        /// inside the range, whether skip touches count, and the direction of the price offset.
        /// </summary>
        [QuasaniaProperty]
        [Category("Entry Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Entry Type", Order = 56, GroupName = EntrySettings)]
        public RangeLevelsOrderTypes EntryType { get; set; }

        /// <summary>
        /// A percentage of the current range. AdjustEntryPriceForOffset shifts limit prices one way
        /// and stop prices the other, and 0 leaves the edge price unchanged.
        /// </summary>
        [QuasaniaProperty]
        [Category("Entry Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Entry Offset %", Order = 57, GroupName = EntrySettings)]
        public double EntryOffsetPercent { get; set; }

        // Exit settings
        [QuasaniaProperty]
        [Category("Exit Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Stop Loss", GroupName = ExitSettings, Order = 61)]
        public double StopLoss { get; set; }

        /// <summary>
        /// Like StopLoss, this is a percentage of the session range measured from the fill price,
        /// not a price distance; 0 or less places no target order.
        /// </summary>
        [QuasaniaProperty]
        [Category("Exit Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Profit Target", GroupName = ExitSettings, Order = 62)]
        public double ProfitTarget { get; set; }

        /// <summary>
        /// When set, EndTradingSession cancels the stop and target and closes any open position at
        /// market. When clear, an open position keeps its exits working past the period end.
        /// </summary>
        [QuasaniaProperty]
        [Category("Exit Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Close at end of trading period", GroupName = ExitSettings, Order = 63)]
        public bool CloseAtEndOfTradingPeriod { get; set; }

        /// <summary>
        /// Enables UpdateBreakEvenRule, which replaces the stop once the close crosses a trigger
        /// measured from the entry.
        /// </summary>
        [QuasaniaProperty]
        [Category("Exit Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Break Even", GroupName = ExitSettings, Order = 64)]
        public bool IsBreakEvenRuleEnabled { get; set; }

        /// <summary>
        /// Trigger distance from the entry as a percentage of the range, in the trade's favour;
        /// negative values are treated as 0.
        /// </summary>
        [QuasaniaProperty]
        [Category("Exit Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Break Even Apply At %", GroupName = ExitSettings, Order = 65)]
        public double ApplyOfBreakEvenRule { get; set; }

        /// <summary>
        /// Distance of the break-even stop beyond the entry as a percentage of the range, in the
        /// trade's favour; negative values are treated as 0.
        /// </summary>
        [QuasaniaProperty]
        [Category("Exit Settings")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Break Even Offset %", GroupName = ExitSettings, Order = 66)]
        public double OffsetOfBreakEvenRule { get; set; }

        // Filter params
        [QuasaniaProperty]
        [Category("Filter Parameters")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Start Position", GroupName = FilterParameters, Order = 0)]
        public StartPosition StartPosFilter { get; set; }

        /// <summary>
        /// Applied per side in CanEnterDirection, using the direction stored when the window
        /// confirmed.
        /// </summary>
        [QuasaniaProperty]
        [Category("Filter Parameters")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Direction Filter Type", GroupName = FilterParameters, Order = 1)]
        public SessionDirectionFilter Filter { get; set; }

        /// <summary>
        /// The min and max filters measure the range as a percentage of the session low, (high −
        /// low) / low × 100, and compare it with the thresholds below.
        /// </summary>
        [QuasaniaProperty]
        [Category("Filter Parameters")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Min Range Filter", GroupName = FilterParameters, Order = 2)]
        public bool TurnOnMinRangeFilter { get; set; }

        /// <summary>
        /// With the min filter on, entries are blocked while the range percentage is below this
        /// value.
        /// </summary>
        [QuasaniaProperty]
        [Category("Filter Parameters")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Min Range Filter %", GroupName = FilterParameters, Order = 3)]
        public double MinRangeFilter { get; set; }

        [QuasaniaProperty]
        [Category("Filter Parameters")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Max Range Filter", GroupName = FilterParameters, Order = 4)]
        public bool TurnOnMaxRangeFilter { get; set; }

        /// <summary>
        /// With the max filter on, entries are blocked while the range percentage is above this
        /// value. The default of 100 allows any range up to the size of the low itself.
        /// </summary>
        [QuasaniaProperty]
        [Category("Filter Parameters")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Max Range Filter %", GroupName = FilterParameters, Order = 5)]
        public double MaxRangeFilter { get; set; }

        // Misc
        [QuasaniaProperty]
        [Category("Miscellaneous Parameters")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Extend Trading Period", GroupName = MiscellaneousParameters, Order = 1)]
        public bool ExtendTradingPeriod { get; set; }

        /// <summary>
        /// Edge cycles to let pass on each side before skip-gated entries may be placed. At 0 or
        /// less the gating is bypassed and UpdateSkipCycles is not called.
        /// </summary>
        [QuasaniaProperty]
        [Category("Miscellaneous Parameters")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Skip Signals", GroupName = MiscellaneousParameters, Order = 2)]
        public int SkipSignals { get; set; }

        /// <summary>
        /// Entry fills allowed per trading period, counted in HandleEntryFill; 0 or less removes
        /// the limit.
        /// </summary>
        [QuasaniaProperty]
        [Category("Miscellaneous Parameters")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Max Trades", GroupName = MiscellaneousParameters, Order = 3)]
        public int MaxTradesAmount { get; set; }

        // ---------- STATE / LIFECYCLE ----------
        public override void OnStateChanged()
        {
            // SetDefaults fills identity and parameter defaults. Configure then builds the session
            // indicator from the property values set by that time.
            if (State == State.SetDefaults)
            {
                SetDefaults();
                SetParameters();
            }
            else if (State == State.Configure)
            {
                // The debug output is cleared before the indicator is created; AddIndicators
                // passes the current property values into DayOfWeekSession.
                ClearDebug();
                AddIndicators();
            }
        }

        private void SetDefaults()
        {
            IsAutoscale = true;
            Name = StrategyName + SystemVersion;
            Guid = new Guid(StrategyGuid);
            Version = SystemVersion;
            // Starts the recorded position as flat; the entry gates require Flat, so the first
            // trade can be placed.
            LastPosition.MarketPosition = MarketPosition.Flat;
        }

        private void SetParameters()
        {
            // Entry
            PosSize = 1;
            KeepOrderBars = 100;
            EntryOffsetPercent = 0.0;

            // Exit
            StopLoss = 25.0;
            ProfitTarget = 25.0;
            CloseAtEndOfTradingPeriod = true;
            IsBreakEvenRuleEnabled = true;
            // With the default 25% stop and target, the break-even trigger sits halfway to the
            // target (12.5% of the range), and the stop then moves to 5% of the range in profit.
            ApplyOfBreakEvenRule = 12.5;
            OffsetOfBreakEvenRule = 5.0;

            // Session
            UseMon = true;
            UseTue = true;
            UseWed = true;
            UseThu = true;
            UseFri = true;
            UseSat = false;
            UseSun = false;
            // The default window is 09:30 to 16:00 on weekdays.
            StartHour = 9;
            StartMinute = 30;
            EndHour = 16;
            EndMinute = 0;

            // Filters
            Filter = SessionDirectionFilter.Ignore;
            TurnOnMinRangeFilter = false;
            MinRangeFilter = 0;
            TurnOnMaxRangeFilter = false;
            MaxRangeFilter = 100;
            StartPosFilter = StartPosition.Ignore;

            // Misc
            ExtendTradingPeriod = false;
            SkipSignals = 0;
            // One trade per trading period by default, so TryRearm does not re-arm after the first
            // exit.
            MaxTradesAmount = 1;
        }

        private void AddIndicators()
        {
            var scriptOptions = new ScriptOptions()
            {
                ShowPlots = true, 
                ShowPanes = false
            };

            // The indicator's Upper, Lower, LastUpper, LastLower and Signal series are read
            // through GetActiveHigh, GetActiveLow and HandleExtremesConfirmed. It is created only
            // here, so it must exist before OnBarUpdate runs.
            _sessionRanges = DayOfWeekSession(
                UseMon, UseTue, UseWed, UseThu, UseFri, UseSat, UseSun,
                StartHour, StartMinute, EndHour, EndMinute,
                ExtendTradingPeriod, scriptOptions);
        }
        
        // ---------- STATE / LIFECYCLE END ----------
        
        // ---------- MAIN UPDATE ----------
        public override void OnBarUpdate()
        {
            // Bars 0 to 2 only clear readiness. Later code looks one bar back through Close[1] and
            // DateTime[1], so no window can confirm before bar 3.
            if (CurrentBar < 3)
            {
                ResetWarmupState();
                return;
            }

            // On a deselected weekday the period is closed in place: working entries are cancelled
            // and both sides disarmed. Unlike EndTradingSession, this path neither closes an open
            // position nor resets the trade count.
            if (!IsAllowedToday())
            {
                if (_entryOrderLong != null || _entryOrderShort != null)
                    CancelEntryOrders();

                _armedLong = _armedShort = false;
                _entryLongPlaced = _entryShortPlaced = false;
                _entryLongPlacedBars = _entryShortPlacedBars = 0;

                _sessionTradeReady = false;
                _tradingSessionOpen = false;

                // Break-even still runs here, so a position carried into this day can still have
                // its stop moved.
                UpdateBreakEvenRule();
                return;
            }


            // These flags record whether this bar and the previous one are in the window, and are
            // used to find the first inside bar.
            var inside0 = IsInsideBar(0);
            var inside1 = IsInsideBar(1);

            // The period-end check runs before window-end detection. Both cannot fire on the same
            // bar, because one needs the current bar inside the window and the other needs it
            // outside.
            if (IsTradingSessionEnd(inside0, inside1))
                EndTradingSession();

            // The first bar after the window confirms its range: HandleExtremesConfirmed opens the
            // trading period and arms both sides, and entries may be placed on this same bar
            // below.
            if (IsSessionEnd())
                HandleExtremesConfirmed();

            // Skip cycles are updated before entries, so a cycle completed on this bar already
            // counts toward readiness.
            if (_tradingSessionOpen && _sessionTradeReady)
            {
                if (SkipSignals > 0)
                {
                    var h1 = GetSessionHigh();
                    var l1 = GetSessionLow();

                    if (HasValidExtremes(h1, l1))
                        UpdateSkipCycles(l1, h1);
                }
                
                InitialEntryHandler();
            }

            // Runs on every allowed bar, inside or outside the trading period, after any entry
            // placement.
            UpdateBreakEvenRule();
        }
        
        /// <summary>
        /// Returns true if the current bar ends the trading period
        /// </summary>
        private bool IsTradingSessionEnd(bool inside0, bool inside1)
        {
            // With ExtendTradingPeriod the period runs through the next window and ends on its
            // last inside bar; otherwise it ends on the first inside bar of the next window.
            if (ExtendTradingPeriod)
                return IsLastInsideBarOfSession();

            return IsSessionStart(inside0, inside1);
        }

        /// <summary>
        /// Returns true if the current bar is the last inside bar of the session
        /// </summary>
        private bool IsLastInsideBarOfSession()
        {
            // Needs DateTime[1] to measure the bar length.
            if (CurrentBar < 1)
                return false;

            var t0 = DateTime[0];
            if (!IsInsideSessionOpenExclusive(t0))
                return false;

            // duration of bar 0 (for M1 => 1 minute)
            var dur = t0 - DateTime[1];
            // The bar length is taken from the gap to the previous bar; a gap of zero or less
            // cannot predict the next bar, so the method returns false.
            if (dur <= TimeSpan.Zero)
                return false;

            // Example with one-minute bars and a 16:00 end: at t0 = 15:59, next = 16:00 ≥ end, so
            // 15:59 is the last inside bar; at 15:58, next is 15:59 and the result is false. A gap
            // from a missing bar lengthens dur and can mark an earlier bar as last.
            var next = t0 + dur;
            var end  = GetSessionEnd(t0);

            // last inside bar occurs when NEXT bar reaches/after session end
            // while current bar is still inside
            return t0 < end && next >= end;
        }
        
        /// <summary>
        /// True when barsAgo is inside the configured session and on an allowed weekday.
        /// </summary>
        private bool IsInsideBar(int barsAgo)
        {
            // Uses the end-exclusive test, so a bar stamped exactly at the end time counts as
            // outside.
            return IsInsideSessionOpenExclusive(DateTime[barsAgo]);
        }
        /// <summary>
        /// True on the first inside bar after an outside one, for example 09:30 after 09:29 or
        /// after the previous day's last bar.
        /// </summary>
        private static bool IsSessionStart(bool inside0, bool inside1) => inside0 && !inside1;

        /// <summary>
        /// True if the current bar is the configured session end bar
        /// </summary>
        private bool IsSessionEnd()
        {
            // Example with one-minute bars and a 09:30–16:00 window: t1 = 15:59 is inside, t0 =
            // 16:00 is outside, and the end built from t1's day is 16:00, so this bar confirms the
            // window.
            if (CurrentBar < 1)
                return false;

            var t0 = DateTime[0];
            var t1 = DateTime[1];

            var prevInside = IsInsideSessionOpenExclusive(t1);
            var nowInside  = IsInsideSessionOpenExclusive(t0);

            // session becomes closed on this bar
            if (!prevInside || nowInside)
                return false;

            // The end is built from the previous bar's day, so a first bar on a later day also
            // confirms the window when no bar fell between the last inside bar and the end.
            var currentSessionEnd = GetSessionEnd(t1);

            // Requires the bar to be at or past the window end of the previous bar's day, so
            // leaving the window for any other reason does not count.
            if (t0 < currentSessionEnd)
                return false;

            if (_lastProcessedSessionEnd == currentSessionEnd)
                return false;

            return true;
        }
        
        private void EndTradingSession()
        {
            // Entries are cancelled and both sides disarmed before any market close is sent.
            ResetEntryOrdersAndFlags();

            // Only place the end-of-period market exit if enabled AND we still have exposure
            if (CloseAtEndOfTradingPeriod && LastPosition.MarketPosition != MarketPosition.Flat)
            {
                // Both resting exits are cancelled first, so only the market order is left to
                // close the position.
                if (_exitStopOrder != null)
                    CancelOrder(_exitStopOrder);

                if (_exitProfitOrder != null)
                    CancelOrder(_exitProfitOrder);

                // The side of the close follows LastPosition at this bar, and PlaceMarketExitOrder
                // takes the quantity from it.
                if (LastPosition.MarketPosition == MarketPosition.Long)
                    PlaceMarketExitOrder(true);
                else if (LastPosition.MarketPosition == MarketPosition.Short)
                    PlaceMarketExitOrder(false);
            }
            else
            {
                // If we are flat (stopped/targeted), ensure we don't keep stale breakeven state
                ResetExitIfFlat();
            }

            // The trading period is closed and the captured open dropped. The filters and TryRearm
            // then treat the period as over until the next window confirms.
            _sessionTradeReady = false;
            _tradingSessionOpen = false;
            _hasStartOpen = false;

            // reset daily-ish throttle
            BeginNewTradingSession();
        }

        private void HandleExtremesConfirmed()
        {
            // Any entry left from the previous period is cancelled before both sides are armed
            // again.
            CancelEntryOrders();

            _sessionTradeReady = true;
            _tradingSessionOpen = true;

            // arm both sides for this session
            _armedLong = true;
            _armedShort = true;
            _entryLongPlaced = _entryShortPlaced = false;
            _entryLongPlacedBars = 0;
            _entryShortPlacedBars = 0;

            // reset skip window per session
            _skipRemainingHigh = Math.Max(0, SkipSignals);
            // Negative SkipSignals is clamped to 0 for both counters. The wait-inside flags below
            // are cleared, so a cross that began in the previous period is not completed in this
            // one.
            _skipRemainingLow = Math.Max(0, SkipSignals);
            _waitInsideAfterHigh = false;
            _waitInsideAfterLow = false;

            // refresh breakeven reference only if flat
            if (LastPosition.MarketPosition == MarketPosition.Flat)
            {
                // Break-even state is cleared only when flat, so a position held across the
                // confirmation keeps its entry price and stop logic.
                _breakevenApplied = false;
                _entryPrice = 0.0;
            }

            // session direction at confirmation time
            var dir = _sessionRanges.Signal[0];

            // Only the sign of Signal[0] is kept: positive gives 1, negative −1, zero 0.
            if (dir > 0) _lastSessionDir = 1;
            else if (dir < 0) _lastSessionDir = -1;
            else _lastSessionDir = 0;

            // capture start open only if start-position filter is enabled
            if (StartPosFilter != StartPosition.Ignore)
            {
                // The Open of this confirming bar is stored only when the start-position filter is
                // in use.
                _startOpen = Open[0];
                _hasStartOpen = true;
            }
            else
            {
                _hasStartOpen = false;
            }
        }

        /// <summary>
        /// Clears session readiness while there are not enough bars yet
        /// </summary>
        private void ResetWarmupState()
        {
            // Readiness is dropped, so nothing trades before the first confirmed window.
            _sessionTradeReady = false;
            _hasStartOpen = false;
        }

        /// <summary>
        /// Disarms both sides and cancels live entry orders
        /// </summary>
        private void ResetEntryOrdersAndFlags()
        {
            // Disarming both sides keeps the placement routines from sending new entries until a
            // window confirms or TryRearm runs.
            _armedLong = _armedShort = false;
            CancelEntryOrders();
        }

        /// <summary>
        /// When flat, cancels remaining exit orders and clears breakeven state
        /// </summary>
        private void ResetExitIfFlat()
        {
            // Acts only when flat; with an open position the exits are left working.
            if (LastPosition.MarketPosition != MarketPosition.Flat)
                return;

            if (_exitStopOrder != null)
                CancelOrder(_exitStopOrder);

            if (_exitProfitOrder != null)
                CancelOrder(_exitProfitOrder);

            _breakevenApplied = false;
            _entryPrice = 0.0;
        }

        private void BeginNewTradingSession()
        {
            // The trade count is reset only here, at the end of a trading period.
            _tradesThisTradingSession = 0;
        }

        /// <summary>
        /// Places entry orders for the selected entry type when the session allows it
        /// </summary>
        private void InitialEntryHandler()
        {
            // Both sides' timeouts advance before any gate, so kept orders age on every bar of the
            // period even when no new entry can be attempted. The returned flags block a side that
            // had a working order this bar, including one just cancelled.
            var blockLong = HandleKeepOrderBarsTimeout(true);
            var blockShort = HandleKeepOrderBarsTimeout(false);

            if (!CanAttemptEntry())
                return;

            // The levels are read once and passed to the placement routine, so every order on this
            // bar uses the same high and low.
            var high = GetSessionHigh();
            var low  = GetSessionLow();

            if (!HasValidExtremes(high, low))
                return;

            // For BounceLimit and BreakOutStopMarket a close outside the range skips placement on
            // this bar; the other two types need such a close to place anything.
            if (RequiresInsideForPlacement(EntryType) && !IsPriceInsideRange(Close[0], low, high))
                return;

            // Each routine places at most one order per side, and disarms a side only when
            // SubmitOrder returned an order.
            switch (EntryType)
            {
                case RangeLevelsOrderTypes.BounceLimit:
                    PlaceBounceLimit(low, high, blockLong, blockShort);
                    break;

                case RangeLevelsOrderTypes.BreakOutStopMarket:
                    PlaceBreakOutStop(low, high, blockLong, blockShort);
                    break;

                case RangeLevelsOrderTypes.BreakOutLimit:
                    TryBreakOutLimit(low, high, blockLong, blockShort);
                    break;

                case RangeLevelsOrderTypes.BounceStopMarket:
                    TryBounceStopMarket(low, high, blockLong, blockShort);
                    break;
            }
        }

        /// <summary>
        /// Session, position, size, trade count, weekday and start-position gates for entries
        /// </summary>
        private bool CanAttemptEntry()
        {
            // Session gates
            if (!_sessionTradeReady || !_tradingSessionOpen)
                return false;

            // No entries while in a position
            if (LastPosition.MarketPosition != MarketPosition.Flat)
                return false;

            // Size / limits
            if (PosSize <= 0) return false;
            // A MaxTradesAmount of 0 or less means no per-period limit.
            if (MaxTradesAmount > 0 && _tradesThisTradingSession >= MaxTradesAmount) return false;
            if (!IsAllowedToday()) return false;

            // Start-position filter (uses _startOpen captured at session confirmation)
            if (!PassesStartPositionFilter())
                return false;

            // Must be armed and not already have a live entry order for that side
            var armed = (_armedLong && !_entryLongPlaced) || (_armedShort && !_entryShortPlaced);

            // True when at least one side is still armed without a working order; the per-side
            // checks in the placement routines decide which side is placed.
            return armed;
        }

        /// <summary>
        /// Counts bars a live entry order has been kept and cancels it after KeepOrderBars.
        /// Returns true if an entry order was live on that side this bar.
        /// </summary>
        private bool HandleKeepOrderBarsTimeout(bool isLong)
        {
            // Example with KeepOrderBars = 3: an order placed on bar 10 counts 1, 2 and 3 on bars
            // 11 to 13 and is cancelled on bar 13. The side stays disarmed after that until it is
            // re-armed.
            if (isLong)
            {
                if (!_entryLongPlaced)
                    return false;

                _entryLongPlacedBars++;
                if (_entryLongPlacedBars >= KeepOrderBars)
                {
                    _entryLongPlaced = false;
                    _entryLongPlacedBars = 0;

                    if (_entryOrderLong != null)
                        CancelOrder(_entryOrderLong);

                    _entryOrderLong = null;
                }

                // Also returns true on the cancel bar, so no replacement can be placed on the same
                // bar.
                return true;
            }
            else
            {
                if (!_entryShortPlaced)
                    return false;

                _entryShortPlacedBars++;
                if (_entryShortPlacedBars >= KeepOrderBars)
                {
                    _entryShortPlaced = false;
                    _entryShortPlacedBars = 0;

                    if (_entryOrderShort != null)
                        CancelOrder(_entryOrderShort);

                    _entryOrderShort = null;
                }

                return true;
            }
        }

        private static bool HasValidExtremes(double high, double low)
        {
            // Non-positive levels, or a high not above the low, mean there is no usable range;
            // every entry path and filter stops on this check.
            return high > 0.0 && low > 0.0 && high > low;
        }
        
        /// <summary>
        /// Returns true if Close[0] crossed above the session High level
        /// </summary>
        private bool CrossedAboveEdge(double high)
        {
            // The previous close is compared with the previous bar's level, which can differ from
            // the current level when the levels change between bars.
            return Close[0] > high && Close[1] <= GetActiveHigh(1);
        }

        /// <summary>
        /// Returns true if Close[0] crossed below the session Low level
        /// </summary>
        private bool CrossedBelowEdge(double low)
        {
            return Close[0] < low && Close[1] >= GetActiveLow(1);
        }

        /// <summary>
        /// Bounce limit: buy at the low, sell at the high while price is inside the range
        /// </summary>
        private void PlaceBounceLimit(double low, double high, bool blockLong, bool blockShort)
        {
            // Example: with low 100, high 110 and no offset, this places a buy limit at 100 and a
            // sell-short limit at 110 while the close is between them.
            if (!IsPriceInsideRange(Close[0], low, high))
                return;

            // The long order at the low is gated by the low side's skip count, and the short order
            // at the high by the high side's.
            if (!blockLong && _armedLong && !_entryLongPlaced && CanEnterDirection(true) &&
                (SkipSignals <= 0 || IsLowReady()))
            {
                var price = AdjustEntryPriceForOffset(true, RangeLevelsOrderTypes.BounceLimit, low, low, high);
                PlaceLimitEntryOrder(true, price);

                // The side is marked placed and disarmed only when SubmitOrder returned an order;
                // a null result leaves it armed to try again on the next bar.
                if (_entryOrderLong != null)
                {
                    _entryLongPlaced = true;
                    _armedLong = false;
                    _entryLongPlacedBars = 0;
                }
            }

            if (!blockShort && _armedShort && !_entryShortPlaced && CanEnterDirection(false) &&
                (SkipSignals <= 0 || IsHighReady()))
            {
                var price = AdjustEntryPriceForOffset(false, RangeLevelsOrderTypes.BounceLimit, high, low, high);
                PlaceLimitEntryOrder(false, price);

                if (_entryOrderShort != null)
                {
                    _entryShortPlaced = true;
                    _armedShort = false;
                    _entryShortPlacedBars = 0;
                }
            }
        }

        /// <summary>
        /// Breakout stop: buy stop at the high, sell stop at the low while price is inside the range
        /// </summary>
        private void PlaceBreakOutStop(double low, double high, bool blockLong, bool blockShort)
        {
            // Example: with low 100, high 110 and no offset, this places a buy stop at 110 and a
            // sell-short stop at 100 while the close is between them.
            if (!IsPriceInsideRange(Close[0], low, high))
                return;

            // Skip gating follows the edge the order sits at: the long stop at the high uses the
            // high count, and the short stop at the low the low count.
            if (!blockLong && _armedLong && !_entryLongPlaced && CanEnterDirection(true) &&
                (SkipSignals <= 0 || IsHighReady()))
            {
                var price = AdjustEntryPriceForOffset(true, RangeLevelsOrderTypes.BreakOutStopMarket, high, low, high);
                PlaceStopMarketEntryOrder(true, price);

                if (_entryOrderLong != null)
                {
                    _entryLongPlaced = true;
                    _armedLong = false;
                    _entryLongPlacedBars = 0;
                }
            }

            if (!blockShort && _armedShort && !_entryShortPlaced && CanEnterDirection(false) &&
                (SkipSignals <= 0 || IsLowReady()))
            {
                var price = AdjustEntryPriceForOffset(false, RangeLevelsOrderTypes.BreakOutStopMarket, low, low, high);
                PlaceStopMarketEntryOrder(false, price);

                if (_entryOrderShort != null)
                {
                    _entryShortPlaced = true;
                    _armedShort = false;
                    _entryShortPlacedBars = 0;
                }
            }
        }

        /// <summary>
        /// Breakout limit: after a close beyond an edge, place a limit entry back at that edge
        /// </summary>
        private void TryBreakOutLimit(double low, double high, bool blockLong, bool blockShort)
        {
            // The long limit is placed only on the bar whose close crosses above the high, at the
            // high moved by the offset; without a crossing on this bar nothing is placed.
            if (!blockLong && _armedLong && !_entryLongPlaced && (SkipSignals <= 0 || IsHighReady()) &&
                CrossedAboveEdge(high) && CanEnterDirection(true))
            {
                var price = AdjustEntryPriceForOffset(true, RangeLevelsOrderTypes.BreakOutLimit, high, low, high);
                PlaceLimitEntryOrder(true, price);

                if (_entryOrderLong != null)
                {
                    _entryLongPlaced = true;
                    _armedLong = false;
                    _entryLongPlacedBars = 0;
                }
            }

            // The short limit is placed only on the bar whose close crosses below the low, at the
            // low moved by the offset.
            if (!blockShort && _armedShort && !_entryShortPlaced && (SkipSignals <= 0 || IsLowReady()) &&
                CrossedBelowEdge(low) && CanEnterDirection(false))
            {
                var price = AdjustEntryPriceForOffset(false, RangeLevelsOrderTypes.BreakOutLimit, low, low, high);
                PlaceLimitEntryOrder(false, price);

                if (_entryOrderShort != null)
                {
                    _entryShortPlaced = true;
                    _armedShort = false;
                    _entryShortPlacedBars = 0;
                }
            }
        }

        /// <summary>
        /// Bounce stop: after a close beyond an edge, place a stop entry back towards the range
        /// </summary>
        private void TryBounceStopMarket(double low, double high, bool blockLong, bool blockShort)
        {
            // A close crossing above the high places a sell-short stop near the high, and a close
            // crossing below the low a buy stop near the low. Each is gated by that edge's skip
            // count and moved by the offset.
            if (!blockShort && _armedShort && !_entryShortPlaced && (SkipSignals <= 0 || IsHighReady()) &&
                CrossedAboveEdge(high) && CanEnterDirection(false))
            {
                var price = AdjustEntryPriceForOffset(false, RangeLevelsOrderTypes.BounceStopMarket, high, low, high);
                PlaceStopMarketEntryOrder(false, price);

                if (_entryOrderShort != null)
                {
                    _entryShortPlaced = true;
                    _armedShort = false;
                    _entryShortPlacedBars = 0;
                }
            }

            if (!blockLong && _armedLong && !_entryLongPlaced && (SkipSignals <= 0 || IsLowReady()) &&
                CrossedBelowEdge(low) && CanEnterDirection(true))
            {
                var price = AdjustEntryPriceForOffset(true, RangeLevelsOrderTypes.BounceStopMarket, low, low, high);
                PlaceStopMarketEntryOrder(true, price);

                if (_entryOrderLong != null)
                {
                    _entryLongPlaced = true;
                    _armedLong = false;
                    _entryLongPlacedBars = 0;
                }
            }
        }

        private void PlaceLimitEntryOrder(bool isLong, double price)
        {
            // Limit prices are rounded to the tick. The limit price goes in the fifth argument and
            // the stop-price slot is 0.
            price = RoundToTick(price);

            if (isLong)
            {
                _entryOrderLong = SubmitOrder(
                    0,
                    OrderAction.Buy,
                    OrderType.Limit,
                    PosSize,
                    price,
                    0,
                    "",
                    EnterLongName,
                    null,          // dataSource
                    QntType.Contract,
                    null);         // tradingOptions
            }
            else
            {
                _entryOrderShort = SubmitOrder(
                    0,
                    OrderAction.SellShort,
                    OrderType.Limit,
                    PosSize,
                    price,
                    0,
                    "",
                    EnterShortName,
                    null,
                    QntType.Contract,
                    null);
            }
        }

        private void PlaceStopMarketEntryOrder(bool isLong, double price)
        {
            if (isLong)
            {
                // Stop entries pass the trigger in the sixth argument with 0 as the limit price,
                // using the price as returned by AdjustEntryPriceForOffset.
                _entryOrderLong = SubmitOrder(
                    0,
                    OrderAction.Buy,
                    OrderType.StopMarket,
                    PosSize,
                    0,
                    price,
                    "",
                    EnterLongName,
                    null,
                    QntType.Contract,
                    null);
            }
            else
            {
                _entryOrderShort = SubmitOrder(
                    0,
                    OrderAction.SellShort,
                    OrderType.StopMarket,
                    PosSize,
                    0,
                    price,
                    "",
                    EnterShortName,
                    null,
                    QntType.Contract,
                    null);
            }
        }

        private void PlaceMarketExitOrder(bool isLong)
        {
            if (isLong)
            {
                // Closes the quantity held in LastPosition at market; the order's name routes its
                // fill to HandleMarketCloseFill.
                _exitMarketOrder = SubmitOrder(
                    0,
                    OrderAction.CloseLong,
                    OrderType.Market,
                    LastPosition.Quantity,
                    0,
                    0,
                    "",
                    MarketCloseLong,
                    null,
                    QntType.Contract,
                    null);
            }
            else
            {
                _exitMarketOrder = SubmitOrder(
                    0,
                    OrderAction.CloseShort,
                    OrderType.Market,
                    LastPosition.Quantity,
                    0,
                    0,
                    "",
                    MarketCloseShort,
                    null,
                    QntType.Contract,
                    null);
            }
        }

        private void PlaceStopExitOrder(bool isStopLong)
        {
            if (isStopLong)
            {
                // Sends the stop at _stop, which PlaceInitialExits sets just before this call.
                _exitStopOrder = SubmitOrder(
                    0,
                    OrderAction.CloseLong,
                    OrderType.StopMarket,
                    LastPosition.Quantity,
                    0,
                    _stop,
                    "",
                    ExitLongStopName,
                    null,
                    QntType.Contract,
                    null);
            }
            else
            {
                _exitStopOrder = SubmitOrder(
                    0,
                    OrderAction.CloseShort,
                    OrderType.StopMarket,
                    LastPosition.Quantity,
                    0,
                    _stop,
                    "",
                    ExitShortStopName,
                    null,
                    QntType.Contract,
                    null);
            }
        }

        private void PlaceStopExitBreakEvenOrder(bool isLong)
        {
            if (isLong)
            {
                // Works like the regular stop but under the break-even names;
                // ReplaceStopWithBreakEven sets _stop first.
                _exitStopOrder = SubmitOrder(
                    0,
                    OrderAction.CloseLong,
                    OrderType.StopMarket,
                    LastPosition.Quantity,
                    0,
                    _stop,
                    "",
                    ExitLongStopBreakEvenName,
                    null,
                    QntType.Contract,
                    null);
            }
            else
            {
                _exitStopOrder = SubmitOrder(
                    0,
                    OrderAction.CloseShort,
                    OrderType.StopMarket,
                    LastPosition.Quantity,
                    0,
                    _stop,
                    "",
                    ExitShortStopBreakEvenName,
                    null,
                    QntType.Contract,
                    null);
            }
        }

        private void PlaceLimitProfitExitOrder(bool isProfitOrderLong)
        {
            if (isProfitOrderLong)
            {
                // Sends the target limit at _profit, which PlaceInitialExits sets just before this
                // call.
                _exitProfitOrder = SubmitOrder(
                    0,
                    OrderAction.CloseLong,
                    OrderType.Limit,
                    LastPosition.Quantity,
                    _profit,
                    0,
                    "",
                    ExitLongProfitName,
                    null,
                    QntType.Contract,
                    null);
            }
            else
            {
                _exitProfitOrder = SubmitOrder(
                    0,
                    OrderAction.CloseShort,
                    OrderType.Limit,
                    LastPosition.Quantity,
                    _profit,
                    0,
                    "",
                    ExitShortProfitName,
                    null,
                    QntType.Contract,
                    null);
            }
        }

        public override void OnOrderUpdate(Order order)
        {
            // Only fills are acted on. Real-time fills are handled here and historical fills in
            // OnExecutionUpdate, so in each state only one callback passes a fill to ManageOrders.
            if (order.OrderState != OrderState.Filled)
                return;

            // Handle entry fill immediately
            if (State == State.Realtime)
                ManageOrders(order);
        }

        public override void OnExecutionUpdate(Order order)
        {
            // Logs every execution update, whether filled or not.
            Print("On execution update: " + order.Name + " Qnt: " + order.Quantity + " Price: " + order.FillPrice +
                  " Guid: " + order.Guid + " State: " + order.OrderState);

            if (order.OrderState != OrderState.Filled)
                return;

            Print("On execution update order filled");

            // Historical fills are routed from here; real-time fills are left to OnOrderUpdate.
            if (State == State.Historical)
                ManageOrders(order);
        }

        /// <summary>
        /// Manages if entry, stop, profit or closing market orders have filled
        /// </summary>
        private void ManageOrders(Order order)
        {
            // Routing uses only the order name, so an order whose name matches none of the
            // constants is ignored.
            var name = order.Name;

            if (IsEntryFill(name))
            {
                HandleEntryFill(order);
                return;
            }

            // After a stop, target or market-close fill, the other exits are cancelled;
            // AfterExitIfFlat then clears break-even state and may re-arm.
            if (IsStopFill(name))
            {
                HandleStopFill();
                AfterExitIfFlat();
                return;
            }

            if (IsProfitFill(name))
            {
                HandleProfitFill();
                AfterExitIfFlat();
                return;
            }

            if (IsMarketCloseFill(name))
            {
                HandleMarketCloseFill();
                AfterExitIfFlat();
            }
        }

        private static bool IsEntryFill(string name)
        {
            return name == EnterLongName || name == EnterShortName;
        }

        private static bool IsStopFill(string name)
        {
            return name == ExitLongStopName || name == ExitShortStopName ||
                   name == ExitLongStopBreakEvenName || name == ExitShortStopBreakEvenName;
        }

        private static bool IsProfitFill(string name)
        {
            return name == ExitLongProfitName || name == ExitShortProfitName;
        }

        private static bool IsMarketCloseFill(string name)
        {
            return name == MarketCloseLong || name == MarketCloseShort;
        }

        private void HandleEntryFill(Order order)
        {
            // One entry filling cancels the opposite side's working entry, so the pair opens at
            // most one position.
            if (order.Name == EnterLongName && _entryOrderShort != null)
                CancelOrder(_entryOrderShort);

            if (order.Name == EnterShortName && _entryOrderLong != null)
                CancelOrder(_entryOrderLong);

            // All entry flags and counters are cleared and both sides disarmed; entries resume
            // only when an exit re-arms them or a new window confirms.
            _entryShortPlaced = _entryLongPlaced = false;
            _entryLongPlacedBars = _entryShortPlacedBars = 0;
            _armedShort = _armedLong = false;

            // The fill price becomes the reference for the stop, the target and break-even.
            _entryPrice = order.FillPrice; // set the entry price on execution
            _breakevenApplied = false;

            var isLong = order.Name == EnterLongName;
            // The direction comes from the order name; any entry name other than the long one is
            // treated as short.
            PlaceInitialExits(isLong, _entryPrice);

            // Trades are counted on fill, not on placement, so unfilled or cancelled orders do not
            // use up MaxTradesAmount.
            _tradesThisTradingSession++;
        }

        private void HandleStopFill()
        {
            if (_exitProfitOrder != null)
                CancelOrder(_exitProfitOrder);
        }

        private void HandleProfitFill()
        {
            if (_exitStopOrder != null)
                CancelOrder(_exitStopOrder);
        }

        private void HandleMarketCloseFill()
        {
            // A market close cancels both exits and any working entry orders.
            if (_exitStopOrder != null)
                CancelOrder(_exitStopOrder);

            if (_exitProfitOrder != null)
                CancelOrder(_exitProfitOrder);

            CancelEntryOrders();
        }

        private void AfterExitIfFlat()
        {
            // Acts only when LastPosition is flat; a fill that leaves a position open does nothing
            // here.
            if (LastPosition.MarketPosition == MarketPosition.Flat)
            {
                _breakevenApplied = false;
                _entryPrice = 0.0;
                TryRearm();
            }
        }

        /// <summary>
        /// Re-arms both sides if the trading period is still open and trades remain
        /// </summary>
        void TryRearm()
        {
            // Re-arming needs an open, confirmed period and trades left. EndTradingSession clears
            // both flags, so an end-of-period close that fills before the next window confirms
            // does not re-arm.
            if (!_tradingSessionOpen)
                return;

            if (!_sessionTradeReady)
                return;

            if (MaxTradesAmount > 0 && _tradesThisTradingSession >= MaxTradesAmount)
                return;

            // Both sides are armed again, with their placed flags and bar counters cleared.
            _armedLong = true;
            _armedShort = true;
            _entryLongPlaced = _entryShortPlaced = false;
            _entryLongPlacedBars = _entryShortPlacedBars = 0;
        }

        private void PlaceInitialExits(bool isLong, double entry)
        {
            // The range at the fill bar, not at confirmation, sets the distances; with no range,
            // no exits are placed.
            var sessionRange = GetSessionRange();
            if (sessionRange <= 0.0)
                return;

            // Example: entry 105, range 10, StopLoss 25 and ProfitTarget 25 give distances of 2.5.
            // A long then gets a stop at 102.5 and a target at 107.5; a short gets a stop at 107.5
            // and a target at 102.5.
            var stopPct  = Math.Max(0.0, StopLoss / 100.0);
            var targPct  = Math.Max(0.0, ProfitTarget / 100.0);

            // If both are zero, skip exits entirely
            if (stopPct <= 0.0 && targPct <= 0.0)
                return;

            var stopDist = sessionRange * stopPct;
            var targDist = sessionRange * targPct;

            // If only one of them is non-zero, place just that one

            if (stopPct > 0.0)
            {
                // The Min/Max keeps the stop at least one tick from the entry; for example, a 0.1
                // distance with TickSize 0.25 puts a long stop at entry − 0.25.
                if (isLong)
                    _stop = RoundToTick(Math.Min(entry - TickSize, entry - stopDist));
                else
                    _stop = RoundToTick(Math.Max(entry + TickSize, entry + stopDist));

                PlaceStopExitOrder(isLong);
            }

            if (targPct > 0.0)
            {
                // The target also stays at least one tick from the entry.
                if (isLong)
                    _profit = RoundToTick(Math.Max(entry + TickSize, entry + targDist));
                else
                    _profit = RoundToTick(Math.Min(entry - TickSize, entry - targDist));

                PlaceLimitProfitExitOrder(isLong);
            }
        }

        private bool IsSelectedWeekday(DayOfWeek dow)
        {
            // Maps the weekday to its toggle; any value outside the seven days returns false.
            switch (dow)
            {
                case DayOfWeek.Monday:    return UseMon;
                case DayOfWeek.Tuesday:   return UseTue;
                case DayOfWeek.Wednesday: return UseWed;
                case DayOfWeek.Thursday:  return UseThu;
                case DayOfWeek.Friday:    return UseFri;
                case DayOfWeek.Saturday:  return UseSat;
                case DayOfWeek.Sunday:    return UseSun;
                default:                  return false;
            }
        }

        /// <summary>
        /// True when the time is between session start and end (both inclusive) on an allowed weekday
        /// </summary>
        private bool IsInsideSession(DateTime t)
        {
            // Compares hour and minute only and includes the whole end minute, so with a 16:00 end
            // a bar at 16:00 counts as inside here but not in IsInsideSessionOpenExclusive. Only
            // GetActiveHigh and GetActiveLow use it.
            var afterStart = t.Hour > StartHour || (t.Hour == StartHour && t.Minute >= StartMinute);
            var beforeEnd  = t.Hour < EndHour || (t.Hour == EndHour && t.Minute <= EndMinute);

            return afterStart && beforeEnd && IsSelectedWeekday(t.DayOfWeek);
        }

        /// <summary>
        /// Cancels any live entry orders and clears counters/flags.
        /// </summary>
        void CancelEntryOrders()
        {
            // References and flags are cleared even when no order existed, so this also serves as
            // a plain reset of entry state.
            if (_entryOrderLong != null) CancelOrder(_entryOrderLong);
            if (_entryOrderShort != null) CancelOrder(_entryOrderShort);

            _entryOrderLong = _entryOrderShort = null;
            _entryLongPlaced = _entryShortPlaced = false;
            _entryLongPlacedBars = _entryShortPlacedBars = 0;
        }

        private double GetActiveHigh(int barsAgo)
        {
            // In extended mode, while the bar is in the window, a positive LastUpper is used;
            // otherwise, or when LastUpper is 0 or less, the Upper series is used.
            if (ExtendTradingPeriod && IsInsideSession(DateTime[barsAgo]))
            {
                var lastHigh = _sessionRanges.LastUpper[barsAgo];
                if (lastHigh > 0.0)
                    return lastHigh;
            }

            return _sessionRanges.Upper[barsAgo];
        }

        /// <summary>
        /// Mirror of GetActiveHigh using LastLower and Lower.
        /// </summary>
        private double GetActiveLow(int barsAgo)
        {
            if (ExtendTradingPeriod && IsInsideSession(DateTime[barsAgo]))
            {
                var lastLow = _sessionRanges.LastLower[barsAgo];
                if (lastLow > 0.0)
                    return lastLow;
            }

            return _sessionRanges.Lower[barsAgo];
        }

        private double GetSessionHigh()
        {
            // Both levels at the current bar; every range calculation goes through these two
            // helpers.
            return GetActiveHigh(0);
        }

        private double GetSessionLow()
        {
            return GetActiveLow(0);
        }

        /// <summary>
        /// Returns current session range size in price: Session High − Session Low (0 if inverted).
        /// </summary>
        private double GetSessionRange()
        {
            var high = GetSessionHigh();
            var low  = GetSessionLow();

            // Clamped at 0, so an inverted pair gives no range, and callers treat 0 as a reason to
            // skip.
            return Math.Max(0.0, high - low);
        }

        private double RoundToTick(double price)
        {
            // Rounds to the nearest tick using Math.Round's default banker's rounding. With
            // TickSize 0.25, 102.37 gives 102.25, and the midpoints 102.375 and 102.125 become
            // 102.5 and 102.0. A TickSize of 0 or less leaves the price unchanged.
            return TickSize > 0.0 ? Math.Round(price / TickSize) * TickSize : price;
        }

        /// <summary>
        /// Called every bar after exits/entries. Arms breakeven once position exists.
        /// </summary>
        private void UpdateBreakEvenRule()
        {
            if (!ShouldEvaluateBreakEven())
                return;

            // The range is read again on each bar, so the trigger and stop follow the current
            // levels rather than those at entry.
            var range = GetSessionRange();
            if (range <= 0.0)
                return;

            var isLong = LastPosition.MarketPosition == MarketPosition.Long;

            // Example: a long from 105 with range 10 and the defaults 12.5% and 5% has a trigger
            // at 106.25 and a new stop at 105.5. The stop moves when a close goes from below
            // 106.25 to at or above it and 105.5 is above the current stop.
            var trigger = ComputeBreakEvenTrigger(isLong, range);
            if (!HasCrossedTrigger(isLong, trigger))
                return;

            var newStop = ComputeBreakEvenStop(isLong, range);
            // An equal or looser stop is not submitted, so later re-crosses of the trigger, which
            // compute the same stop while the range is unchanged, do not resubmit it.
            if (!IsStopTightening(isLong, newStop))
                return;

            ReplaceStopWithBreakEven(isLong, newStop);
            _breakevenApplied = true;
        }

        /// <summary>
        /// Checks if BreakEvenRule can run now (enabled, in a position, entry price known). 
        /// </summary>
        bool ShouldEvaluateBreakEven()
        {
            if (!IsBreakEvenRuleEnabled) return false;
            if (LastPosition.MarketPosition == MarketPosition.Flat)
                return false;

            // _entryPrice stays 0 until an entry fill is handled, so a position without a recorded
            // fill is skipped.
            if (_entryPrice == 0.0)
                return false;

            return true;
        }

        /// <summary>
        /// Price that must be crossed in the trade's direction to move the stop to break even
        /// </summary>
        private double ComputeBreakEvenTrigger(bool isLong, double baseRange)
        {
            var trigger = ApplyOfBreakEvenRule / 100.0; // e.g. 12.5%

            // Clamp: no negative triggers
            if (trigger < 0.0)
                trigger = 0.0;

            var direction = 1.0;
            if (!isLong)
                direction = -1.0;

            // The trigger lies in the trade's favour: above the entry for longs, below it for
            // shorts.
            return _entryPrice + direction * (trigger * baseRange);
        }

        /// <summary>
        /// True when price crossed the trigger this bar.
        /// </summary>
        bool HasCrossedTrigger(bool isLong, double trigger)
        {
            // Only the bar whose close crosses the trigger counts; if price is already beyond it,
            // the close must come back and cross again.
            if (isLong)
            {
                // crossed from below to above
                return Close[1] < trigger && Close[0] >= trigger;
            }
            else
            {
                // crossed from above to below
                return Close[1] > trigger && Close[0] <= trigger;
            }
        }

        /// <summary>
        /// BreakEvenRule offset component that applied to break even price to get the stop price
        /// </summary>
        private double ComputeBreakEvenStop(bool isLong, double baseRange)
        {
            var offset = OffsetOfBreakEvenRule / 100.0;

            // Clamp: no negative offsets
            if (offset < 0.0)
                offset = 0.0;

            var direction = 1.0;
            if (!isLong)
                direction = -1.0;

            // The raw stop is the entry moved by OffsetOfBreakEvenRule percent of the range into
            // profit, then rounded to the tick.
            var raw = _entryPrice + direction * (offset * baseRange);
            var stop = RoundToTick(raw);

            // Safety: don’t plant stops on the wrong side
            if (isLong)
            {
                // A long stop above the current close, or a short stop below it, is pulled back to
                // the close. For example, with a 5% trigger and 10% offset on entry 105 and range
                // 10, a stop of 106 with Close 105.75 becomes 105.75.
                if (stop > Close[0])
                    stop = Close[0];
            }
            else
            {
                if (stop < Close[0])
                    stop = Close[0];
            }

            return stop;
        }

        /// <summary>
        /// Returns True if the stop is tightening toward profit
        /// </summary>
        bool IsStopTightening(bool isLong, double newStop)
        {
            // No existing stop? Safe to set.
            if (_exitStopOrder == null)
                return true;

            if (isLong)
            {
                // Tightening means moving stop up toward profit
                return newStop > _stop;
            }
            else
            {
                // Tightening means moving stop down toward profit
                return newStop < _stop;
            }
        }

        /// <summary>
        /// Replaces the standard stop order with a break even stop order for both long and short positions.
        /// </summary>
        private void ReplaceStopWithBreakEven(bool isLong, double newStop)
        {
            // The old stop is cancelled and its reference dropped before the break-even stop is
            // sent, so _exitStopOrder then refers only to the new order.
            if (_exitStopOrder != null)
            {
                CancelOrder(_exitStopOrder);
                _exitStopOrder = null;
            }

            // _stop must be set before submitting, because PlaceStopExitBreakEvenOrder reads it.
            _stop = newStop;
            PlaceStopExitBreakEvenOrder(isLong);
        }
        
        /// <summary>
        /// Placement and signal filters to check if a bar passes to set an entry order 
        /// </summary>
        bool CanEnterDirection(bool isLong)
        {
            // Runs per side after that side's arm and skip checks; the trade limit is checked here
            // as well as in CanAttemptEntry.
            if (!PassesDirectionFilter(isLong)) return false;
            if (!PassesRangePercentFilter()) return false;
            if (MaxTradesAmount > 0 && _tradesThisTradingSession >= MaxTradesAmount) return false;

            return true;
        }

        /// <summary>
        /// Checks if passes TurnOnMinRangeFilter true or TurnOnMaxRangeFilter
        /// </summary>
        bool PassesRangePercentFilter()
        {
            if (!TurnOnMinRangeFilter && !TurnOnMaxRangeFilter)
                return true;

            var high = GetSessionHigh();
            var low  = GetSessionLow();

            if (!HasValidExtremes(high, low)) return false;

            // Example: high 110 and low 100 give 10%, which fails a min filter of 15 and passes a
            // max of 100. HasValidExtremes above keeps the low from being 0.
            var rangePct = (high - low) / low * 100.0;

            if (TurnOnMinRangeFilter && rangePct < MinRangeFilter)
                return false;

            if (TurnOnMaxRangeFilter && rangePct > MaxRangeFilter)
                return false;

            return true;
        }
        
        /// <summary>
        /// directional session filter check
        /// </summary>
        bool PassesDirectionFilter(bool isLong)
        {
            if (Filter == SessionDirectionFilter.Ignore)
                return true;

            // If we don't know direction (flat), don't block
            if (_lastSessionDir == 0)
                return true;

            if (Filter == SessionDirectionFilter.SessionDirection)
            {
                // bull session -> allow longs only (short blocked)
                // bear session -> allow shorts only (long blocked)
                if (_lastSessionDir > 0) return isLong;
                if (_lastSessionDir < 0) return !isLong;
            }
            else if (Filter == SessionDirectionFilter.InverseSessionDirection)
            {
                // bull session -> allow shorts only (long blocked)
                // bear session -> allow longs only (short blocked)
                if (_lastSessionDir > 0) return !isLong;
                if (_lastSessionDir < 0) return isLong;
            }

            // Reached only when Filter holds a value other than the three named ones, which then
            // lets both sides through.
            return true;
        }
        

        /// <summary>
        /// Session start-position range filter check using the session open captured at the session confirmation bar.
        /// Bottom: openPct must be >= 0.00 and < 0.25
        /// Middle: openPct must be >= 0.25 and <= 0.75
        /// Top: openPct must be > 0.75 and <= 1.00
        /// TopBottom: Top or Bottom
        /// </summary>
        bool PassesStartPositionFilter()
        {
            if (StartPosFilter == StartPosition.Ignore)
                return true;

            // No start open captured yet (should normally be set at session confirmation)
            if (!_hasStartOpen)
                return false;

            var high = GetSessionHigh();
            var low  = GetSessionLow();

            if (!HasValidExtremes(high, low)) return false;

            var range = high - low;
            if (range <= 0.0)
                return false;

            // Example: low 100, high 110 and a captured open of 102 give 0.2, which passes Bottom
            // and TopBottom. An open outside the current range gives a value below 0 or above 1,
            // which fails every band.
            var openPct = (_startOpen - low) / range;

            switch (StartPosFilter)
            {
                case StartPosition.Bottom:
                    return (openPct >= 0.0 && openPct < 0.25);

                case StartPosition.Middle:
                    return (openPct >= 0.25 && openPct <= 0.75);

                case StartPosition.Top:
                    return (openPct > 0.75 && openPct <= 1.0);

                case StartPosition.TopBottom:
                    return ((openPct >= 0.0 && openPct < 0.25) || (openPct > 0.75 && openPct <= 1.0));
            }

            // Reached only for StartPosFilter values outside the named cases, which pass.
            return true;
        }
        
        /// <summary>
        /// Returns the session start time on the day of the given time
        /// </summary>
        private DateTime GetSessionStart(DateTime any)
        {
            // Seconds are 0 and the date comes from the given time, so the start always lies on
            // that calendar day. An hour or minute out of range makes the DateTime constructor
            // throw.
            return new DateTime(any.Year, any.Month, any.Day,
                StartHour, StartMinute, 0);
        }

        private DateTime GetSessionEnd(DateTime any)
        {
            // Built the same way as the start, on the same calendar day, so a window cannot span
            // midnight.
            return new DateTime(any.Year, any.Month, any.Day,
                EndHour, EndMinute, 0);
        }

        private bool IsInsideSessionOpenExclusive(DateTime t)
        {
            // A deselected weekday is outside the window regardless of time.
            if (!IsSelectedWeekday(t.DayOfWeek))
                return false;

            var start = GetSessionStart(t); // inclusive
            var end   = GetSessionEnd(t);   // exclusive

            // The start is inclusive and the end exclusive: with 09:30–16:00, 09:30 is inside and
            // 16:00 is not.
            return t >= start && t < end;
        }

        /// <summary>
        /// Updates the skip cycle window
        /// </summary>
        private void UpdateSkipCycles(double low, double high)
        {
            // Edge touches consume a cycle for BounceLimit and BreakOutStopMarket
            var usesWindow = EntryType == RangeLevelsOrderTypes.BounceLimit ||
                             EntryType == RangeLevelsOrderTypes.BreakOutStopMarket;

            // For the two in-range entry types, a bar that reaches an edge and closes back within
            // the range also counts as a cycle for that edge.
            if (usesWindow)
            {
                // At most one high-side cycle is counted per bar: a touch needs the close at or
                // below the high, a crossing needs it above, and touches are ignored while a
                // cross-back is pending.
                var isTouchHigh = High[0] >= high && Close[0] <= high && Close[0] >= low;
                if (!_waitInsideAfterHigh && isTouchHigh && _skipRemainingHigh > 0)
                    _skipRemainingHigh--;

                // Example: with low 100 and high 110, a bar with Low 99.5 and Close 101 is a low
                // touch and, unless a cross-back is pending, lowers _skipRemainingLow by one.
                var isTouchLow = Low[0] <= low && Close[0] >= low && Close[0] <= high;
                if (!_waitInsideAfterLow && isTouchLow && _skipRemainingLow > 0)
                    _skipRemainingLow--;
            }

            // New cross beyond HIGH => arm high window
            if (!_waitInsideAfterHigh && Close[0] > high && Close[1] <= high)
                _waitInsideAfterHigh = true;

            // Inside again => one cycle observed for HIGH
            if (_waitInsideAfterHigh && Close[0] <= high && Close[0] >= low)
            {
                if (_skipRemainingHigh > 0)
                    _skipRemainingHigh--;

                _waitInsideAfterHigh = false;
            }

            // New cross beyond LOW => arm low window
            if (!_waitInsideAfterLow && Close[0] < low && Close[1] >= low)
                _waitInsideAfterLow = true;

            // Inside again => one cycle observed for LOW
            if (_waitInsideAfterLow && Close[0] >= low && Close[0] <= high)
            {
                // Counters stop at 0, so further cycles have no effect.
                if (_skipRemainingLow > 0)
                    _skipRemainingLow--;

                _waitInsideAfterLow = false;
            }
        }

        /// <summary>
        /// High side is clear when all skips are consumed
        /// </summary>
        private bool IsHighReady() { return _skipRemainingHigh <= 0; }

        /// <summary>
        /// Low side is clear when all skips are consumed
        /// </summary>
        private bool IsLowReady() { return _skipRemainingLow <= 0; }

        /// <summary>
        /// BounceLimit and BreakOutStopMarket are only placed while price is inside the range
        /// </summary>
        private static bool RequiresInsideForPlacement(RangeLevelsOrderTypes type)
        {
            return type == RangeLevelsOrderTypes.BounceLimit ||
                   type == RangeLevelsOrderTypes.BreakOutStopMarket;
        }

        private static bool IsPriceInsideRange(double price, double low, double high)
        {
            // A price exactly on either edge counts as inside.
            return price >= low && price <= high;
        }

        private bool IsAllowedToday()
        {
            // Uses only the current bar's weekday.
            return IsSelectedWeekday(DateTime[0].DayOfWeek);
        }

        /// <summary>
        /// Shifts the entry price from the range edge by the offset percentage of the range
        /// </summary>
        private double AdjustEntryPriceForOffset(bool isLong, RangeLevelsOrderTypes type, double basePrice, double sessLow, double sessHigh)
        {
            // With no range, the edge price is returned unchanged.
            var sessRange = Math.Max(0.0, sessHigh - sessLow);
            if (sessRange <= 0.0)
                return basePrice;

            // Example with low 100, high 110 and EntryOffsetPercent 20 (offset 2): BounceLimit
            // buys at 98 and sells at 112, BreakOutLimit buys at 108 and sells at 102.
            // BreakOutStopMarket buys at 112 and sells at 98, and BounceStopMarket sells at 108
            // and buys at 102.
            var offset = EntryOffsetPercent / 100.0 * sessRange;

            // Limit types move inward, stop types move outward
            var inward = type == RangeLevelsOrderTypes.BounceLimit || type == RangeLevelsOrderTypes.BreakOutLimit;

            // Long: inward => -offset ; outward => +offset
            // Short: inward => +offset ; outward => -offset
            var inwardSign = isLong ? -1 : 1;
            // Limit prices therefore move down for longs and up for shorts, and stop prices move
            // the opposite way.
            var sign = inward ? inwardSign : -inwardSign;

            return basePrice + sign * offset;
        }
    }
}
