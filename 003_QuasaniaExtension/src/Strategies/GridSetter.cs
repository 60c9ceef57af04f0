using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Quasania.Custom.Indicators;
using Quasania.Custom.Indicators.Default;
using Quasania.Chart.Classes;
using Quasania.Chart.Enums;
using Quasania.Core;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Quasania.Core.Market;

namespace Quasania.Extension.Strategies
{
	public class GridSetter : StrategyExtension
	{
		#region Meta

		private const string SystemVersion = " V1.0";
		private const string StrategyName = "GridSetter";
		private const string StrategyGuid = "0D1B8625-E2BF-47F2-8CD7-7BC7B541B37D";

		// Used by the historical grid box history list
		private class GridWindow
		{
			public int StartIndex;
			public int EndIndex;
			public List<double> Levels = new List<double>(); // grid levels for that window
		}
		private List<GridWindow> _gridHistory = new List<GridWindow>();

		//Categories
		private const string SessionParameters = "Session Parameters";
		private const string GridParameters = "Grid Parameters";
		private const string CycleParameters = "Cycle Parameters";
		private const string EntrySettings = "Entry Settings";
		private const string MiscellaneousParameters = "Miscellaneous Parameters";
		private const string AtmParameters = "ATM Parameters";
		private const string FilterParameters = "Filters";

		//Order names
		private const string EnterLongName = "Enter Long";
		private const string EnterShortName = "Enter Short";
		private const string ExitLongProfitName = "Target-Long";
		private const string ExitShortProfitName = "Target-Short";
		private const string ExitLongStopName = "Stop Long";
		private const string ExitShortStopName = "Stop Short";
		private const string MarketCloseLong = "Exit Long Market";
		private const string MarketCloseShort = "Exit Short Market";
		private const string ScaleInLongName = "Scale In Long";
		private const string ScaleInShortName = "Scale In Short";

		#endregion

		#region Member Variables

		private DayOfWeekSession _sessionRanges;
		private bool _tradingSessionOpen;
		private int _tradeSessionStartBarIndex;

		// MA
		private Series<double> _maSeries;
		private Indicator _maInd;
		private bool _tradeDoneThisCycle = false;
		private SlopeDir _lastInSessionSlope = SlopeDir.Flat;
		private SlopeDir _lastObservedSlope = SlopeDir.Flat;
		private SlopeDir _currentCycleDir = SlopeDir.Flat;
		private int _lastCycleArrowBar = -1;

		// ---- Entry order handling ----
		private bool _entryLongPlaced;
		private bool _entryShortPlaced;
		private int _entryLongPlacedBars;
		private int _entryShortPlacedBars;
		private double _activeLongEntryPrice = double.NaN;
		private double _activeShortEntryPrice = double.NaN;
		private int _initialEntriesThisTradingSession;

		// ---- Position/risk tracking ----
		private bool _inPosition;
		private int _posSide;           // +1 long, -1 short, 0 flat
		private double _posQty;           // current open quantity
		private double _posAvg;           // length-weighted avg fill price
		private double _posAnchor;        // anchor = entry fill price (locked)
		private int _scaleCount;        // number of scale-ins executed
		private double _plannedStopPrice = double.NaN;
		private double _plannedTargetPrice = double.NaN;
		private bool _targetIsBE = false;
		private double _scaleWorkingPrice = double.NaN;
		private int _tradesThisCycle;

		// ---- Execution quantities ----
		private Order _scaleInOrder;

		// ---- Cycle state ----
		private bool _cycleArmed;             // a new cycle is active
		private double _gridStep = double.NaN;   // current grid step in price (computed each new grid)
		private SlopeDir _refSlope = SlopeDir.Flat; // flip reference for the first eval after session end

		// ---- Grid line plotting ----
		private double _lastTargetForDraw = double.NaN; // last X/Y we finished drawing to

		/// <summary>
		/// Volatile because the button click writes it on the UI thread while bar processing reads
		/// it.
		/// </summary>
		private volatile bool _rtExecEnabled = false; // submit orders only in RT when true

		// Orders (submitted via SubmitOrder)
		private Order _entryOrderLong;
		private Order _entryOrderShort;
		private Order _exitProfitOrder;
		private Order _exitStopOrder;
		private Order _exitMarketOrder;

		// Toggle button in chart control panel
		private Button _liveTradeBtn;

		#endregion

		#region Grid Members

		// Grid levels currently active for this session
		private List<double> _gridLevels = new List<double>();
		private int _gridLevelsStartBarIndex = 0;   // bar where the current grid window starts
		private bool _gridDrawEnabled;  // during session and extended period

		// Builder for the live, ungridded window
		private bool _builderLiveActive;     // true while current indicator session is active
		private double _builderLastUpper;
		private double _builderLastLower;

		// Pre-gridded "next session" snapshot created on indicator session END
		private List<double> _builderLevels = new List<double>();
		private List<double> _nextSessionLevels = new List<double>();
		private bool _hasNextSessionLevels;

		// Grid pen cache
		private Pen _gridPen;
		private Color _gridPenColorCache;
		private double _gridPenWidthCache;
		private GridStrokeStyle _gridPenStrokeCache;

		#endregion

		#region Inputs ~ Grid Parameters

		public enum GridStrokeStyle { Solid, Dash, Dot, DashDot, DashDotDot }

		[QuasaniaProperty]
		[Category(GridParameters)]
		[Display(Name = "Grid Size %", Description = "Step as % of (Upper-Lower). Example: 25", Order = 60)]
		public double GridSizePercent { get; set; }

		[QuasaniaProperty]
		[Category(GridParameters)]
		[Display(Name = "Grid Range Spread", Description = "Extra steps above/below range. 0 = inside only", Order = 61)]
		public int GridRangeSpread { get; set; }

		[QuasaniaProperty]
		[Category(GridParameters)]
		[Display(Name = "Plot Grid", Description = "Toggle drawing of current and previous grids", Order = 62)]
		public bool PlotGrid { get; set; }

		[QuasaniaProperty]
		[Category(GridParameters)]
		[Display(Name = "Grid Color", Order = 63)]
		public Color GridColor { get; set; }

		[QuasaniaProperty]
		[Category(GridParameters)]
		[Display(Name = "Grid Width", Order = 64)]
		public double GridWidth { get; set; }

		[QuasaniaProperty]
		[Category(GridParameters)]
		[Display(Name = "Grid Stroke", Order = 65)]
		public GridStrokeStyle GridStroke { get; set; }
		#endregion

		#region Inputs ~ Cycle Parameters

		[QuasaniaProperty]
		[Category(CycleParameters)]
		[Display(Name = "Ignore Cycle", Description = "If checked, do not wait for a new MA flip after session range is formed", Order = 70)]
		public bool IgnoreCycle { get; set; }

		public enum OneParamMAType { SMA, EMA, WMA, HMA }

		// ---- MA selection / helpers ----
		[QuasaniaProperty]
		[Category(CycleParameters)]
		[Display(Name = "MA Type", Order = 71)]
		public OneParamMAType MaType { get; set; }

		[QuasaniaProperty]
		[Category(CycleParameters)]
		[Display(Name = "MA Period", Order = 72)]
		public int MaPeriod { get; set; }

		[QuasaniaProperty]
		[Category(CycleParameters)]
		[Display(Name = "MA Flat Epsilon", Description = "Abs slope <= epsilon = flat", Order = 73)]
		public double MaFlatEpsilon { get; set; }

		#endregion


		#region Inputs ~ Entry Settings

		[QuasaniaProperty]
		[Category(EntrySettings)]
		[Display(Name = "Position Size", Order = 80)]
		public double PosSize { get; set; }

		[QuasaniaProperty]
		[Category(EntrySettings)]
		[Display(Name = "Keep Order Bars", Order = 81)]
		public int KeepOrderBars { get; set; }

		public enum TradeModeType { Trend, CounterTrend }
		[QuasaniaProperty]
		[Category(EntrySettings)]
		[Display(Name = "Trade Mode", Order = 82)]
		public TradeModeType TradeMode { get; set; }

		public enum EntryOrderStyle { Limit, StopMarket }
		[QuasaniaProperty]
		[Category(EntrySettings)]
		[Display(Name = "Entry Order Type", Order = 83)]
		public EntryOrderStyle EntryStyle { get; set; }

		#endregion

		#region Inputs ~ ATM Parameters

		[QuasaniaProperty]
		[Category(AtmParameters)]
		[Display(Name = "Scale In Size", Order = 90)]
		public double ScaleInSize { get; set; }

		[QuasaniaProperty]
		[Category(AtmParameters)]
		[Display(Name = "Max Scale-Ins", Order = 91)]
		public int MaxScaleIns { get; set; }

		[QuasaniaProperty]
		[Category(AtmParameters)]
		[Display(Name = "Target Levels", Description = "Profit grids from average price (>=1)", Order = 92)]
		public int TargetLevels { get; set; }

		[QuasaniaProperty]
		[Category(AtmParameters)]
		[Display(Name = "Target Even After Scale In", Description = "Clamp stop losses, profit targets and break-even targets to the active grid range after any scale-in", Order = 93)]
		public bool CapTargetsToGrid { get; set; }

		[QuasaniaProperty]
		[Category(AtmParameters)]
		[Display(Name = "Target Even Offset %", Description = "Percent, e.g. 0.2 = 0.2%", Order = 94)]
		public double CommissionPercent { get; set; }

		[QuasaniaProperty]
		[Category(AtmParameters)]
		[Display(Name = "Max Trades per Session", Description = "Max entry fills per session (0 = unlimited)", Order = 95)]
		public int MaxTradesPerSession { get; set; }

		[QuasaniaProperty]
		[Category(AtmParameters)]
		[Display(Name = "Max Trades per Cycle", Description = "0 = unlimited", Order = 96)]
		public int MaxTradesPerCycle { get; set; }

		[QuasaniaProperty]
		[Category(AtmParameters)]
		[Display(Name = "Close at end of trading period", Order = 97)]
		public bool CloseAtEndOfTradingPeriod { get; set; }

		[QuasaniaProperty]
		[Category(AtmParameters)]
		[Display(Name = "Exit on MA close", Description = "In Trend mode: close long on close below MA; close short on close above MA", Order = 98)]
		public bool CloseAboveBelowMaExit { get; set; }

		[QuasaniaProperty]
		[Category(AtmParameters)]
		[Display(Name = "Plot Targets", Description = "Draw yellow lines for Profit/BE targets on the price panel", Order = 99)]
		public bool PlotTargets { get; set; }

		#endregion

		#region Inputs ~ Miscellaneous Parameters

		[QuasaniaProperty]
		[Category(MiscellaneousParameters)]
		[Display(Name = "Extend Trading Period", Order = 100)]
		public bool ExtendTradingPeriod { get; set; } = false;

		[QuasaniaProperty]
		[Category(MiscellaneousParameters)]
		[Display(Name = "Backtest", Description = "If ON (default) the strategy can submit orders on historical bars. If OFF, only real-time orders are submitted.", Order = 101)]
		public bool Backtest { get; set; }
		#endregion

		#region Inputs ~ Filters

		[QuasaniaProperty]
		[Category(FilterParameters)]
		[Display(Name = "Use Min Range %", Order = 130)]
		public bool UseMinRangePct { get; set; }

		[QuasaniaProperty]
		[Category(FilterParameters)]
		[Display(Name = "Min Range %", Order = 131)]
		public double MinRangePct { get; set; }

		[QuasaniaProperty]
		[Category(FilterParameters)]
		[Display(Name = "Use Max Range %", Order = 132)]
		public bool UseMaxRangePct { get; set; }

		[QuasaniaProperty]
		[Category(FilterParameters)]
		[Display(Name = "Max Range %", Order = 133)]
		public double MaxRangePct { get; set; }

		#endregion

		#region Inputs ~ Session Parameters

		[QuasaniaProperty]
		[Category(SessionParameters)]
		[Display(Name = "Use Monday", Order = 110)]
		public bool UseMon { get; set; }

		[QuasaniaProperty]
		[Category(SessionParameters)]
		[Display(Name = "Use Tuesday", Order = 111)]
		public bool UseTue { get; set; }

		[QuasaniaProperty]
		[Category(SessionParameters)]
		[Display(Name = "Use Wednesday", Order = 112)]
		public bool UseWed { get; set; }

		[QuasaniaProperty]
		[Category(SessionParameters)]
		[Display(Name = "Use Thursday", Order = 113)]
		public bool UseThu { get; set; }

		[QuasaniaProperty]
		[Category(SessionParameters)]
		[Display(Name = "Use Friday", Order = 114)]
		public bool UseFri { get; set; }

		[QuasaniaProperty]
		[Category(SessionParameters)]
		[Display(Name = "Use Saturday", Order = 115)]
		public bool UseSat { get; set; }

		[QuasaniaProperty]
		[Category(SessionParameters)]
		[Display(Name = "Use Sunday", Order = 116)]
		public bool UseSun { get; set; }

		[QuasaniaProperty]
		[Category(SessionParameters)]
		[Display(Name = "Start Hour", Order = 117)]
		public int StartHour { get; set; }

		[QuasaniaProperty]
		[Category(SessionParameters)]
		[Display(Name = "Start Minute", Order = 118)]
		public int StartMinute { get; set; }

		[QuasaniaProperty]
		[Category(SessionParameters)]
		[Display(Name = "End Hour", Order = 119)]
		public int EndHour { get; set; }

		[QuasaniaProperty]
		[Category(SessionParameters)]
		[Display(Name = "End Minute", Order = 120)]
		public int EndMinute { get; set; }

		#endregion

		#region Platform

		/// <summary>
		/// Parameters receive defaults at creation. Indicators, pen and UI are built at SetDefaults
		/// after runtime state has been reset, because the indicators are constructed from the
		/// current parameter values.
		/// </summary>
		public override void OnStateChanged()
		{
			if (State == State.Created)
			{
				SetDefaults();
				SetParameters();
			}
			else if (State == State.SetDefaults)
			{
				ResetRuntimeFields();
				ClearDebug();

				AddIndicators();
				EnsureGridPen();

				AddUI();
			}
		}

		private void SetDefaults()
		{
			IsAutoscale = true;
			Name = "GridSetter V1.0";
			Guid = new Guid(StrategyGuid);
			Version = SystemVersion;
			LastPosition.MarketPosition = MarketPosition.Flat;
		}

		private void SetParameters()
		{
			// ==== Session ====
			UseMon = true;
			UseTue = true;
			UseWed = true;
			UseThu = true;
			UseFri = true;
			UseSat = false;
			UseSun = false;

			StartHour = 9;
			StartMinute = 30;
			EndHour = 16;
			EndMinute = 0;

			// ==== Grid ====
			GridSizePercent = 25;
			GridRangeSpread = 0;
			PlotGrid = true;
			GridColor = Colors.Gray;
			GridWidth = 1.0;
			GridStroke = GridStrokeStyle.Dot;

			// ==== Cycle / MA ====
			IgnoreCycle = false;
			MaType = OneParamMAType.EMA;
			MaPeriod = 120;
			// The flatness threshold defaults to a tenth of a tick, or 1e-7 when no tick size is
			// known.
			MaFlatEpsilon = (TickSize > 0 ? TickSize * 0.1 : 1e-7);

			// ==== Entry ====
			PosSize = 1;
			KeepOrderBars = 100;
			TradeMode = TradeModeType.Trend;
			EntryStyle = EntryOrderStyle.Limit;

			// ==== ATM ====
			ScaleInSize = 1;
			MaxScaleIns = 3;
			TargetLevels = 1;
			CommissionPercent = 0.2;
			CapTargetsToGrid = true;
			PlotTargets = true;
			CloseAtEndOfTradingPeriod = true;
			ExtendTradingPeriod = false;
			MaxTradesPerSession = 1;
			MaxTradesPerCycle = 1;
			CloseAboveBelowMaExit = false;

			// ==== Misc ====
			Backtest = true;

			// ==== Filters ====
			UseMinRangePct = false;
			MinRangePct = 0.0;

			UseMaxRangePct = false;
			MaxRangePct = 100.0;
		}

		private void AddIndicators()
		{
			// Session range
			var opts = new ScriptOptions() { ShowPlots = true, ShowPanes = false };
			_sessionRanges = DayOfWeekSession(
				UseMon, UseTue, UseWed, UseThu, UseFri, UseSat, UseSun,
				StartHour, StartMinute, EndHour, EndMinute, ExtendTradingPeriod, opts);

			// MA
			var maOpts = new ScriptOptions() { ShowPlots = true, ShowPanes = false };
			CreateMAImpl(maOpts);
		}

		/// <summary>
		/// Bar-by-bar order matters. Session boundaries update the grid first, then entry timeouts,
		/// the builder, the MA cycle state, entries, position maintenance, the MA exit and finally
		/// drawing, so each step sees this bar's grid and cycle.
		/// </summary>
		public override void OnBarUpdate()
		{
			// Need at least two bars to get t0/t1 boundary detection working cleanly.
			if (CurrentBar < 3) return;

			var t0 = DateTime[0];
			var t1 = DateTime[1];

			bool inside0 = IsInsideSessionOpenExclusive(t0);
			bool inside1 = IsInsideSessionOpenExclusive(t1);

			// A boundary is detected by comparing this bar with the previous one. A gap that skips
			// a whole session therefore produces neither event.
			bool sessionStart = inside0 && !inside1;
			bool sessionEnd = !inside0 && inside1;

			// ------------------------------------------------------------
			// DECOUPLED WINDOWS
			// If extended: keep plotting current window through EOD,
			// and stash builder as next-gridded when indicator session ends.
			// If not extended: hard-stop and start live builder at session start.
			// ------------------------------------------------------------

			if (ExtendTradingPeriod)
			{
				// --- Close tail logic while extended ---
				if (ExtendTradingPeriod && CloseAtEndOfTradingPeriod && IsLastInsideBarOfSession())
				{
					if (LastPosition.MarketPosition != MarketPosition.Flat)
					{
						if (_exitStopOrder != null) CancelOrder(_exitStopOrder);
						if (_exitProfitOrder != null) CancelOrder(_exitProfitOrder);
						PlaceMarketExitOrder(LastPosition.MarketPosition == MarketPosition.Long);
					}
				}

				// Start builder at true indicator-session start
				if (sessionStart)
				{
					BeginBuilderForIndicatorSession();
				}
				// At indicator-session end:
				// archive the current window,
				// snapshot builder -> next-session window
				else if (sessionEnd)
				{
					// The closing window is archived up to the previous bar, never before its own
					// start, so the history keeps the grid that was live during the session.
					if (_gridLevels.Count > 0)
						ArchiveCurrentWindow(Math.Max(_gridLevelsStartBarIndex, CurrentBar - 1));

					StashBuilderAsNextLevels();         // prepare the NEXT session grid
					                                   // IMPORTANT: activate it immediately so current window stays gridded thru EOD
					ActivateNextLevelsAtTradingStart(); // sets _tradingSessionOpen = true etc.
				}
				// else: nothing to do - builder keeps updating; plotting remains on
			}
			else
			{
				// Hard stop at EOD (not extended)
				if (sessionStart)
				{
					// Archive of previous window before replacing:
					if (_gridLevels.Count > 0)
						ArchiveCurrentWindow(Math.Max(_gridLevelsStartBarIndex, CurrentBar - 1));

					// Do NOT draw until activation
					_gridDrawEnabled = false;

					// Start fresh builder from new session open
					_tradingSessionOpen = false;  // no entries until we activate at start
					// Working entries from the previous window are cancelled so they cannot fill
					// against the new grid.
					CancelAllEntryWorking();      // clean slate
					BeginBuilderForIndicatorSession();
				}
				else if (sessionEnd)
				{
					// Snapshot builder to next-session container
					StashBuilderAsNextLevels();

					// Immediately activate "next" levels starting at this boundary,
					// so the new window grids from the open bar and updates during session.
					ActivateNextLevelsAtTradingStart();
				}
				// else: during builder phase, _builderLevels are still updating live
			}
			// ------------------------------------------------------------

			// Keep timeouts tidy for both sides
			HandleKeepOrderBarsTimeout(true);
			HandleKeepOrderBarsTimeout(false);

			// Build/refresh live builder grid while the indicator session is active
			// (handles continuing unknown range past what the indicator saw)
			if (_builderLiveActive)
				TryBuildOrRefreshBuilderGrid();

			// MA + state
			HandleMA();

			// Entries / ATM
			HandleEntries();
			MaintainOpenPosition();

			CheckTrendMAExit();

			// Draw target for current bar
			DrawTargetLine();
		}

		#endregion

		#region Grid Implementation

		/// <summary>
		/// Runs every bar while a position is open. It keeps one scale-in limit at the next grid
		/// step against the position, a stop at MaxScaleIns + 1 steps from the anchor, and a profit
		/// or break-even limit. Each order is replaced only when its price changes by more than
		/// half a tick.
		/// </summary>
		private void MaintainOpenPosition()
		{
			// When any of the three position views says flat, any working scale-in is pulled. This
			// stops an add-on order from outliving the position.
			if (LastPosition.MarketPosition == MarketPosition.Flat || _posSide == 0 || _posQty <= 0)
			{
				CancelScaleInOrder();
				return;
			}

			// Safety — ensure we have a valid step
			if (double.IsNaN(_gridStep) || _gridStep <= 0) ComputeGridStep();
			if (_gridStep <= 0) return;

			// ---- Scale-in target (next grid step) ----
			if (IsMAWarmedUp())
			{
				if (_scaleCount < Math.Max(0, MaxScaleIns) && ScaleInSize > 0)
				{
					// Scale-ins step away from the anchor, not from the average. With anchor 100,
					// step 5 and no scale-ins yet, a long adds at 95; after one scale-in it adds
					// at 90.
					var siTarget = (_posSide > 0)
						? RoundToTick(_posAnchor - (_scaleCount + 1) * _gridStep)
						: RoundToTick(_posAnchor + (_scaleCount + 1) * _gridStep);

					// The scale-in is re-sent only when its target moves more than half a tick, so
					// an unchanged level keeps its place instead of being cancelled every bar.
					if (double.IsNaN(_scaleWorkingPrice) || Math.Abs(_scaleWorkingPrice - siTarget) > (TickSize > 0 ? TickSize * 0.5 : 1e-9))
					{
						CancelScaleInOrder();

						if (AllowSubmitOrders())
						{
							if (_posSide > 0)
							{
								_scaleInOrder = SubmitOrder(0, OrderAction.Buy, OrderType.Limit, ScaleInSize, siTarget, 0, "", ScaleInLongName);
							}
							else
							{
								_scaleInOrder = SubmitOrder(0, OrderAction.SellShort, OrderType.Limit, ScaleInSize, siTarget, 0, "", ScaleInShortName);
							}

							// The working price is recorded only when the submit returned an
							// order. Otherwise the next bar retries.
							if (_scaleInOrder != null) _scaleWorkingPrice = siTarget;
						}
					}
				}
			}
			else
			{
				// Before the MA has MaPeriod bars, no scale-in may stay working.
				CancelScaleInOrder();
			}

			// ---- Desired stop (MAX scale-ins from anchor) ----
			double stopPriceTarget = (_posSide > 0)
				? RoundToTick(_posAnchor - (Math.Max(0, MaxScaleIns) + 1) * _gridStep)
				: RoundToTick(_posAnchor + (Math.Max(0, MaxScaleIns) + 1) * _gridStep);
			// With clamping on, the stop cannot lie beyond the outermost active grid level.
			if (CapTargetsToGrid)
				stopPriceTarget = ClampToGridRange(stopPriceTarget);

			if (AllowSubmitOrders())
			{
				if (_exitStopOrder == null || Math.Abs(stopPriceTarget - _plannedStopPrice) > (TickSize > 0 ? TickSize * 0.5 : 1e-9))
				{
					if (_exitStopOrder != null) CancelOrder(_exitStopOrder);
					PlaceStopExitOrder(_posSide > 0, stopPriceTarget);
					_plannedStopPrice = stopPriceTarget;
				}
			}

			// ---- Break-even target (fee-aware) ----
			double fee = CommissionPercent / 100.0;
			fee = Math.Max(0.0, Math.Min(fee, 0.999999));

			double rawBE;
			// The break-even covers the fee on both legs. For a long averaging 100 with a 0.2%
			// fee: 100 * 1.002 / 0.998 ≈ 100.401, which is raised to the next tick, e.g. 100.50
			// with a 0.25 tick.
			if (_posSide > 0) rawBE = _posAvg * ((1.0 + fee) / (1.0 - fee));
			else if (_posSide < 0) rawBE = _posAvg * ((1.0 - fee) / (1.0 + fee));
			else rawBE = _posAvg;

			double beTarget = RoundBEToSafeTick(_posAvg, _posSide, rawBE);

			// Profit target
			double profitTarget;
			// After a scale-in the exit switches from the grid target to break-even on the blended
			// average.
			if (_targetIsBE)
			{
				profitTarget = beTarget;
			}
			else
			{
				// The first profit target counts grid levels from the anchor, so TargetLevels 1 is
				// the first grid level beyond the planned entry.
				var t = ProfitGridFromAverage(_posAnchor, _posSide, Math.Max(1, TargetLevels));
				profitTarget = t;
			}
			if (CapTargetsToGrid)
				profitTarget = ClampToGridRange(profitTarget);

			profitTarget = RoundToTick(profitTarget);

			if (AllowSubmitOrders())
			{
				// Null exit references force a fresh order. Fill handling clears them after a
				// scale-in, so the new order picks up the larger LastPosition.Quantity.
				if (_exitProfitOrder == null || Math.Abs(profitTarget - _plannedTargetPrice) > (TickSize > 0 ? TickSize * 0.5 : 1e-9))
				{
					if (_exitProfitOrder != null) CancelOrder(_exitProfitOrder);
					PlaceLimitProfitExitOrder(_posSide > 0, profitTarget);
					_plannedTargetPrice = profitTarget;
				}
			}
		}

		// Compute the Nth profit grid above/below an average price using currently plotted grid levels.
		// side: +1 long (go up), -1 short (go down)
		private double ProfitGridFromAverage(double avg, int side, int levels)
		{
			if (_gridLevels == null || _gridLevels.Count == 0 || levels <= 0)
				return RoundToTick(avg + side * (_gridStep > 0 ? _gridStep * levels : 0));

			double start;
			if (side > 0)
			{
				// If no level lies above avg, the search starts one step out from avg instead of
				// failing.
				if (!TryFindNearestAbove(avg, out start))
					start = avg + (_gridStep > 0 ? _gridStep : 0);
			}
			else
			{
				if (!TryFindNearestBelow(avg, out start))
					start = avg - (_gridStep > 0 ? _gridStep : 0);
			}

			double target = start;
			for (int i = 1; i < levels; i++) target += side * (_gridStep > 0 ? _gridStep : 0);
			return RoundToTick(target);
		}

		private bool IsSessionStart(bool inside0, bool inside1)
		{
			// Start of a run of inside bars: previous bar not inside, current bar inside
			return inside0 && !inside1;
		}

		/// <summary>
		/// Bar spacing is taken from the last two bars. A bar counts as the last one when it opens
		/// before the session end but the next expected open is at or after it. A zero or negative
		/// gap, such as across a data break, returns false.
		/// </summary>
		private bool IsLastInsideBarOfSession()
		{
			if (CurrentBar < 1) return false;

			var t0 = DateTime[0];
			if (!IsInsideSessionOpenExclusive(t0)) return false;

			// infer 'next bar time' from previous step
			var dt = (DateTime[0] - DateTime[1]);
			if (dt <= TimeSpan.Zero) return false;

			var nextBarTime = t0 + dt;
			var sessionEnd = GetSessionEnd(t0);

			// "Last inside bar" if this bar starts before sessionEnd, but the
			// next bar starts at/after sessionEnd → the session closes during THIS bar
			return (t0 < sessionEnd && nextBarTime >= sessionEnd);
		}

		public override void OnRender(DrawingContext dc)
		{
			base.OnRender(dc);

			if (!PlotGrid) return;
			if (_gridPen == null) return;

			// 1) Draw archived windows (history)
			if (_gridHistory.Count > 0)
			{
				for (int i = 0; i < _gridHistory.Count; i++)
				{
					var w = _gridHistory[i];
					DrawGridWindow(dc, w.StartIndex, w.EndIndex, w.Levels);
				}
			}

			// 2) Draw current live window (from this indicator-session start → now)
			//    We allow this when _gridDrawEnabled is true (including the extended period).
			if (_gridDrawEnabled && _gridLevels.Count > 0)
			{
				DrawGridWindow(dc, _gridLevelsStartBarIndex, CurrentBar, _gridLevels);
			}
		}

		/// <summary>
		/// The full window is drawn when any part of it is in view. Offscreen bars are left to the
		/// chart's clipping.
		/// </summary>
		private void DrawGridWindow(DrawingContext dc, int startIndex, int endIndex, List<double> levels)
		{
			if (levels == null || levels.Count == 0) return;

			// Clamp indices to valid range
			startIndex = Math.Max(0, startIndex);
			endIndex = Math.Max(startIndex, endIndex);

			// Skip windows that are entirely outside the visible range
			var vr = Chart.VisibleCandlesRange; // StartIndex..EndIndex inclusive (0-based)
			int visStartBar = Math.Max(startIndex, vr.StartIndex);
			int visEndBar = Math.Min(endIndex, vr.EndIndex);

			if (visStartBar > visEndBar) return;

			double x0 = BarToX(startIndex);
			double x1 = BarToX(endIndex);

			if (double.IsNaN(x0) || double.IsNaN(x1)) return;

			for (int i = 0; i < levels.Count; i++)
			{
				var price = levels[i];
				var y = PriceToY(price);
				if (double.IsNaN(y)) continue;

				dc.DrawLine(_gridPen, new Point(x0, y), new Point(x1, y));
			}
		}

		/// <summary>
		/// A bar's left edge is taken as the previous bar's x, kept within 0 and CurrentBar.
		/// </summary>
		private double BarToX(int barIndex)
		{
			if (Chart == null) return double.NaN;

			// Treat (barIndex - 1) as the "left boundary" of the bar so the horizontal
			// aligns exactly with the bar start.
			int useIndex = barIndex - 1;
			if (useIndex < 0) useIndex = 0;
			if (CurrentBar >= 0 && useIndex > CurrentBar) useIndex = CurrentBar;

			return Chart.GetXByBarIndex(useIndex);
		}

		private double PriceToY(double price)
		{
			return Chart != null ? Chart.GetYByPrice(price) : double.NaN;
		}
		#endregion

		#region Order Logic

		protected bool TryPlaceLongLimit(double price)
		{
			return TryPlaceEntry(isLong: true, type: OrderType.Limit, priceOrTrigger: RoundToTick(price));
		}
		protected bool TryPlaceShortLimit(double price)
		{
			return TryPlaceEntry(isLong: false, type: OrderType.Limit, priceOrTrigger: RoundToTick(price));
		}
		protected bool TryPlaceLongStopMarket(double triggerPrice)
		{
			return TryPlaceEntry(isLong: true, type: OrderType.StopMarket, priceOrTrigger: RoundToTick(triggerPrice));
		}
		protected bool TryPlaceShortStopMarket(double triggerPrice)
		{
			return TryPlaceEntry(isLong: false, type: OrderType.StopMarket, priceOrTrigger: RoundToTick(triggerPrice));
		}

		// Protective stop-market → close the position
		protected void PlaceStopExitOrder(bool forLongPosition, double stopPrice)
		{
			if (!AllowSubmitOrders()) return;
			stopPrice = RoundToTick(stopPrice);

			if (forLongPosition)
			{
				// SELL to close LONG
				_exitStopOrder = SubmitOrder(0, OrderAction.Sell, OrderType.StopMarket, LastPosition.Quantity, 0, stopPrice, "", ExitLongStopName);
			}
			else
			{
				// BUY to cover SHORT
				_exitStopOrder = SubmitOrder(0, OrderAction.BuyToCover, OrderType.StopMarket, LastPosition.Quantity, 0, stopPrice, "", ExitShortStopName);
			}
		}

		// Limit profit target → close the position
		protected void PlaceLimitProfitExitOrder(bool forLongPosition, double profitPrice)
		{
			if (!AllowSubmitOrders()) return;
			profitPrice = RoundToTick(profitPrice);

			if (forLongPosition)
			{
				// SELL to close LONG
				_exitProfitOrder = SubmitOrder(0, OrderAction.Sell, OrderType.Limit, LastPosition.Quantity, profitPrice, 0, "", ExitLongProfitName);
			}
			else
			{
				// BUY to cover SHORT
				_exitProfitOrder = SubmitOrder(0, OrderAction.BuyToCover, OrderType.Limit, LastPosition.Quantity, profitPrice, 0, "", ExitShortProfitName);
			}
		}

		/// <summary>
		/// The gates run in order: execution allowed, MA warmed up, session trade cap, weekday,
		/// positive size, open window. A side that already has a placed entry is not sent again
		/// until its flag is cleared.
		/// </summary>
		private bool TryPlaceEntry(bool isLong, OrderType type, double priceOrTrigger)
		{
			if (!AllowSubmitOrders()) return false;
			if (!IsMAWarmedUp()) return false;              // <-- warm-up gate
			if (!CanPlaceAnotherTradeThisSession()) return false;
			if (!IsAllowedToday()) return false;
			if (PosSize <= 0) return false;

			// Strategy must be in an open window for new entries
			if (!_tradingSessionOpen && !ExtendTradingPeriod) return false;

			if (isLong)
			{
				if (_entryLongPlaced) return false;

				CancelOrderIfExists(ref _entryOrderLong);

				if (type == OrderType.Limit)
				{
					// BUY LIMIT entry
					_entryOrderLong = SubmitOrder(0, OrderAction.Buy, OrderType.Limit, PosSize, priceOrTrigger, 0, "", EnterLongName);
				}
				else
				{
					// BUY STOP-MARKET entry
					_entryOrderLong = SubmitOrder(0, OrderAction.Buy, OrderType.StopMarket, PosSize, 0, priceOrTrigger, "", EnterLongName);
				}

				if (_entryOrderLong != null)
				{
					_entryLongPlaced = true;
					_entryLongPlacedBars = 0;
					return true;
				}
			}
			else
			{
				if (_entryShortPlaced) return false;

				CancelOrderIfExists(ref _entryOrderShort);

				if (type == OrderType.Limit)
				{
					// SELL LIMIT entry
					_entryOrderShort = SubmitOrder(0, OrderAction.SellShort, OrderType.Limit, PosSize, priceOrTrigger, 0, "", EnterShortName);
				}
				else
				{
					// SELL STOP entry
					_entryOrderShort = SubmitOrder(0, OrderAction.SellShort, OrderType.StopMarket, PosSize, 0, priceOrTrigger, "", EnterShortName);
				}

				if (_entryOrderShort != null)
				{
					_entryShortPlaced = true;
					_entryShortPlacedBars = 0;
					return true;
				}
			}

			return false;
		}

		private void PlaceMarketExitOrder(bool isLong)
		{
			if (!AllowSubmitOrders()) return;

			if (isLong)
			{
				// SELL to close LONG
				_exitMarketOrder = SubmitOrder(0, OrderAction.Sell, OrderType.Market, LastPosition.Quantity, 0, 0, "", MarketCloseLong);
			}
			else
			{
				// BUY to cover SHORT
				_exitMarketOrder = SubmitOrder(0, OrderAction.BuyToCover, OrderType.Market, LastPosition.Quantity, 0, 0, "", MarketCloseShort);
			}
		}

		/// <summary>
		/// The counter increases once per bar after placement. With KeepOrderBars 100, an entry is
		/// withdrawn on the 100th bar. Zero or less disables the timeout.
		/// </summary>
		private void HandleKeepOrderBarsTimeout(bool isLongSide)
		{
			if (KeepOrderBars <= 0) return;

			if (isLongSide)
			{
				if (!_entryLongPlaced) return;

				_entryLongPlacedBars++;

				if (_entryLongPlacedBars >= KeepOrderBars)
				{
					_entryLongPlaced = false;
					_entryLongPlacedBars = 0;
					CancelOrderIfExists(ref _entryOrderLong);
				}
			}
			else
			{
				if (!_entryShortPlaced) return;

				_entryShortPlacedBars++;

				if (_entryShortPlacedBars >= KeepOrderBars)
				{
					_entryShortPlaced = false;
					_entryShortPlacedBars = 0;
					CancelOrderIfExists(ref _entryOrderShort);
				}
			}
		}

		private void CancelEntryOrders()
		{
			CancelOrderIfExists(ref _entryOrderLong);
			CancelOrderIfExists(ref _entryOrderShort);
			_entryLongPlaced = _entryShortPlaced = false;
			_entryLongPlacedBars = _entryShortPlacedBars = 0;
		}

		/// <summary>
		/// The reference is always nulled, even when the cancel has not been confirmed, so the next
		/// placement starts a new order.
		/// </summary>
		private void CancelOrderIfExists(ref Order o)
		{
			if (o != null) CancelOrder(o);
			o = null;
		}

		/// <summary>
		/// MaxTradesPerSession 0 or less means unlimited. The counter rises only on entry fills,
		/// not on submits.
		/// </summary>
		private bool CanPlaceAnotherTradeThisSession()
		{
			if (MaxTradesPerSession <= 0) return true;
			return _initialEntriesThisTradingSession < MaxTradesPerSession;
		}

		/// <summary>
		/// With Backtest off, orders go out only in real time and only while the chart toggle is
		/// on.
		/// </summary>
		private bool AllowSubmitOrders()
		{
			if (Backtest) return true;
			// RT mode: only submit while real-time processing, and gate with toggle
			return State == State.Realtime && _rtExecEnabled;
		}

		// Only manage OUR filled orders
		public override void OnOrderUpdate(Order order)
		{
			if (order.OrderState != OrderState.Filled) return; // <-- only act on filled status

			if (State == State.Backtest)
			{
				if (Backtest) ManageOrders(order);
			}
		}

		public override void OnExecutionUpdate(Order order)
		{
			Print("On execution update: " + order.Name + " Qnt: " + order.Quantity + " Price: " + order.FillPrice + " Guid: " + order.Guid + " State: " + order.OrderState);
			if (order.OrderState != OrderState.Filled) return;
			Print("On execution update order filled");

			if (State == State.Realtime)
				ManageOrders(order);
		}

		/// <summary>
		/// The anchor is the planned entry level rather than the fill price, so scale-in and stop
		/// distances are measured from the grid level even when a stop-market entry fills through
		/// it. The fill price is used only when no planned price above zero was recorded for that
		/// side.
		/// </summary>
		private double GetPlacedEntryAnchorPrice(bool isLong, Order order)
		{
			// Prefer the actual working entry price we sent (limit or stop trigger),
			// so anchor = planned entry, not how far price moved through the level.
			double planned = isLong ? _activeLongEntryPrice : _activeShortEntryPrice;

			// Fallbacks in case something reset order refs before we read them.
			if (!double.IsNaN(planned) && planned > 0)
				return RoundToTick(planned);

			// As a last resort, use the execution price
			return RoundToTick(order.FillPrice);
		}

		/// <summary>
		/// Fills are dispatched by order name, so the name constants must stay distinct and match
		/// the names passed to SubmitOrder.
		/// </summary>
		private void ManageOrders(Order order)
		{
			string name = order.Name;

			// ENTRY FILLED → cancel opposite entry, compute anchors, reset exits
			if (name == EnterLongName || name == EnterShortName)
			{
				if (name == EnterLongName && _entryOrderShort != null) CancelOrder(_entryOrderShort);
				if (name == EnterShortName && _entryOrderLong != null) CancelOrder(_entryOrderLong);
				// Both entry references are cleared after a fill. This leaves TryPlaceEntry free
				// to place again once the position is flat.
				_entryOrderShort = _entryOrderLong = null;
				_entryLongPlaced = _entryShortPlaced = false;
				_entryLongPlacedBars = _entryShortPlacedBars = 0;

				bool isLong = (name == EnterLongName);
				_inPosition = true;
				_posSide = isLong ? +1 : -1;
				_posQty = order.Quantity;
				_posAvg = order.FillPrice;
				_posAnchor = GetPlacedEntryAnchorPrice(isLong, order);   // anchor = planned entry price
				_scaleCount = 0;                                         // no scale-ins yet
				_initialEntriesThisTradingSession++;
				_tradesThisCycle++;
				// When the per-cycle cap is reached, the cycle disarms. StartNewCycleIfAllowed
				// then refuses to re-arm in the same direction until the slope changes.
				bool reachedCap = (MaxTradesPerCycle > 0 && _tradesThisCycle >= MaxTradesPerCycle);
				_tradeDoneThisCycle = reachedCap;
				_cycleArmed = !reachedCap; // if reached cap, we stay disarmed until next MA flip

				// Cancel any stale exits before we place ATM exits
				if (_exitStopOrder != null) CancelOrder(_exitStopOrder);
				if (_exitProfitOrder != null) CancelOrder(_exitProfitOrder);
				_exitStopOrder = _exitProfitOrder = null;

				CancelScaleInOrder(); // we'll place scale-in next MaintainOpenPosition

				// Initial protective/target orders use the grid profit target
				_targetIsBE = false;
			}
			// SCALE-IN → recompute length-weighted avg, place scale-in next step
			else if (name == ScaleInLongName || name == ScaleInShortName)
			{
				CancelScaleInOrder();

				// The average is weighted by quantity. 1 @ 100 plus 1 @ 95 gives 97.5.
				double newQty = _posQty + order.Quantity;
				if (newQty > 0)
					_posAvg = (_posAvg * _posQty + order.FillPrice * order.Quantity) / newQty;

				_posQty = newQty;
				// The scale count is capped at MaxScaleIns so a late extra fill cannot move the
				// next scale target past the stop.
				_scaleCount = Math.Min(_scaleCount + 1, Math.Max(0, MaxScaleIns));

				// Replace outstanding exits with updated sizes
				if (_exitStopOrder != null) CancelOrder(_exitStopOrder);
				if (_exitProfitOrder != null) CancelOrder(_exitProfitOrder);
				_exitStopOrder = _exitProfitOrder = null;

				// The nested MaintainOpenPosition call runs before _targetIsBE is set. On this
				// pass it therefore places the grid target; the break-even replaces it on the next
				// bar.
				MaintainOpenPosition(); // will place updated stop/target and next scale-in if allowed

				// switch to BE management once we have scale counts filled
				_targetIsBE = true;
			}
			// EXITS CLOSE POSITION
			else if (name == ExitLongStopName || name == ExitShortStopName)
			{
				if (_exitProfitOrder != null) CancelOrder(_exitProfitOrder);
				_exitProfitOrder = null;
				AfterExitIfFlat();
			}
			else if (name == ExitLongProfitName || name == ExitShortProfitName)
			{
				if (_exitStopOrder != null) CancelOrder(_exitStopOrder);
				_exitStopOrder = null;
				AfterExitIfFlat();
			}
			// TIME-FORCED CLOSE
			else if (name == MarketCloseLong || name == MarketCloseShort)
			{
				// Everything should be flat already; just ensure clean state
				if (_exitStopOrder != null) CancelOrder(_exitStopOrder);
				if (_exitProfitOrder != null) CancelOrder(_exitProfitOrder);
				_exitStopOrder = _exitProfitOrder = null;

				CancelEntryOrders();
				CancelScaleInOrder();
				AfterExitIfFlat();
			}
		}

		/// <summary>
		/// Position state is cleared only once the platform reports flat, so a partial exit keeps
		/// the tracked side and quantities.
		/// </summary>
		private void AfterExitIfFlat()
		{
			if (LastPosition.MarketPosition == MarketPosition.Flat)
			{
				CancelScaleInOrder();
				ClearPositionState();
			}
		}

		#endregion

		#region Session Logic

		private void BeginBuilderForIndicatorSession()
		{
			_builderLiveActive = true;
			_builderLevels.Clear();
			_builderLastUpper = 0;
			_builderLastLower = 0;
		}

		private void TryBuildOrRefreshBuilderGrid()
		{
			if (!_builderLiveActive) return;
			if (_sessionRanges == null) return;

			double upper = _sessionRanges.Upper[0];
			double lower = _sessionRanges.Lower[0];

			// A range is accepted only when both bounds are positive and upper is strictly above
			// lower. Before the session indicator has a range, the builder therefore stays empty.
			if (upper <= 0 || lower <= 0 || upper <= lower) return;

			// The grid is rebuilt only when a bound moves by at least one tick or no levels exist
			// yet, so bars inside the current range do not redo the level list.
			bool needRebuild =
				_builderLevels.Count == 0
				|| Math.Abs(upper - _builderLastUpper) >= (TickSize > 0 ? TickSize : 1e-9)
				|| Math.Abs(lower - _builderLastLower) >= (TickSize > 0 ? TickSize : 1e-9);

			if (!needRebuild) return;

			RebuildBuilderGridLevels(upper, lower);
			_builderLastUpper = upper;
			_builderLastLower = lower;
		}

		/// <summary>
		/// Splits the session range into equal steps and adds GridRangeSpread extra copies of the
		/// range above and below it. With GridSizePercent 25 there are 4 steps. A range of 100 to
		/// 120 then gives levels at 100, 105, 110, 115 and 120.
		/// </summary>
		private void RebuildBuilderGridLevels(double upper, double lower)
		{
			_builderLevels.Clear();

			double rangeSize = Math.Max(0.0, upper - lower);
			if (rangeSize <= 0) return;

			// number of intervals
			int steps = (int)Math.Round(100.0 / Math.Max(0.000001, GridSizePercent));
			steps = Math.Max(steps, 1);

			double stepSize = rangeSize / steps;
			// A step smaller than one tick is widened to one tick and the step count recomputed. A
			// range of 1.0 at 25% gives steps of 0.25; with a tick of 0.5 this becomes 2 steps of
			// 0.5.
			if (TickSize > 0 && stepSize < TickSize)
			{
				stepSize = TickSize;
				steps = (int)Math.Max(1, Math.Round(rangeSize / stepSize));
			}

			// inside
			for (int i = 0; i <= steps; i++)
			{
				_builderLevels.Add(RoundToTick(lower + i * stepSize));
			}

			// spreads
			int spread = Math.Max(0, GridRangeSpread);
			for (int s = 1; s <= spread; s++)
			{
				for (int i = 1; i <= steps; i++)
				{
					// Spread layer s starts (s - 1) full ranges outside the bound. With range 100
					// to 120, step 5 and spread 1, this adds 125 to 140 above and 95 to 80 below.
					// The bounds themselves are not added twice.
					_builderLevels.Add(RoundToTick(upper + (s - 1) * rangeSize + i * stepSize));
					_builderLevels.Add(RoundToTick(lower - (s - 1) * rangeSize - i * stepSize));
				}
			}

			// smallest spacing between levels
			var sorted = new List<double>(_builderLevels);
			sorted.Sort();
			double minStep = double.MaxValue;
			double eps = TickSize > 0 ? TickSize * 0.5 : 0.0;

			for (int i = 1; i < sorted.Count; i++)
			{
				double d = sorted[i] - sorted[i - 1];
				if (d > eps && d < minStep) minStep = d;
			}

			if (minStep == double.MaxValue)
			{
				double fallback = Math.Abs(sorted[sorted.Count - 1] - sorted[0]);
				minStep = fallback / Math.Max(1, sorted.Count - 1);
			}
		}

		private void StashBuilderAsNextLevels()
		{
			_nextSessionLevels.Clear();
			_nextSessionLevels.AddRange(_builderLevels);
			_hasNextSessionLevels = _nextSessionLevels.Count > 0;

			// Stop updating builder until the next indicator session starts.
			_builderLiveActive = false;

			// clear builder now so it doesn't hold stale values
			_builderLevels.Clear();
			_builderLastUpper = _builderLastLower = 0.0;
		}

		/// <summary>
		/// Makes the stashed builder levels the live grid from this bar and resets the per-session
		/// trade counters. The cycle is left disarmed, so entries wait for HandleMA to see a
		/// qualifying slope.
		/// </summary>
		private void ActivateNextLevelsAtTradingStart()
		{
			// Promote "next" levels into the live window at session start
			if (_hasNextSessionLevels)
			{
				_gridLevels.Clear();
				_gridLevels.AddRange(_nextSessionLevels);
				_gridLevelsStartBarIndex = CurrentBar;
				_hasNextSessionLevels = false;
				_nextSessionLevels.Clear();
				ComputeGridStep();
			}

			// Entries now allowed
			_tradingSessionOpen = true;
			_initialEntriesThisTradingSession = 0;
			_tradeDoneThisCycle = false;
			_tradesThisCycle = 0;
			CancelAllEntryWorking(); // ensure clean slate
			_gridDrawEnabled = true;
			_currentCycleDir = SlopeDir.Flat;
			_cycleArmed = false; // wait for the first qualifying MA move
										// (HandleMA() will arm on next cycle start)
		}

		/// <summary>
		/// The grid step is the smallest gap between sorted levels, ignoring gaps of half a tick or
		/// less. Scale-in, stop and profit distances all derive from it. With fewer than two levels
		/// it falls back to one tick, or to 1e-7 without a tick size.
		/// </summary>
		private void ComputeGridStep()
		{
			// Default if no levels
			_gridStep = double.NaN;
			if (_gridLevels == null || _gridLevels.Count < 2)
			{
				_gridStep = TickSize > 0 ? TickSize : 1e-7;
				return;
			}

			// Sort levels and find smallest positive spacing
			var sorted = new List<double>(_gridLevels);
			sorted.Sort();

			double minStep = double.MaxValue;
			double eps = TickSize > 0 ? TickSize * 0.5 : 0.0; // ignore sub-tick deltas

			for (int i = 1; i < sorted.Count; i++)
			{
				double d = sorted[i] - sorted[i - 1];
				if (d > eps && d < minStep) minStep = d;
			}

			// If all equal (shouldn't happen), fallback to range-based step
			if (minStep == double.MaxValue)
			{
				// derive approximate step from the overall spread
				double spread = Math.Abs(sorted[sorted.Count - 1] - sorted[0]);
				minStep = spread / Math.Max(1, sorted.Count - 1);
			}

			_gridStep = RoundToTick(minStep);
			// Rounding to tick can turn a sub-tick step into 0. The fallback keeps the step
			// positive so the price ladders built from it do not collapse onto the anchor.
			if (_gridStep <= 0) _gridStep = TickSize > 0 ? TickSize : 1e-7;
		}

		private void ArchiveCurrentWindow(int endIndex)
		{
			if (_gridLevels.Count == 0) return;

			_gridHistory.Add(new GridWindow
			{
				StartIndex = _gridLevelsStartBarIndex,
				EndIndex = endIndex,
				Levels = new List<double>(_gridLevels)
			});
		}

		// Local day name
		private bool IsSelectedWeekday(DayOfWeek dow)
		{
			switch (dow)
			{
				case DayOfWeek.Monday: return UseMon;
				case DayOfWeek.Tuesday: return UseTue;
				case DayOfWeek.Wednesday: return UseWed;
				case DayOfWeek.Thursday: return UseThu;
				case DayOfWeek.Friday: return UseFri;
				case DayOfWeek.Saturday: return UseSat;
				case DayOfWeek.Sunday: return UseSun;
			}
			return false;
		}

		private bool IsAllowedToday()
		{
			return IsSelectedWeekday(DateTime[0].DayOfWeek);
		}

		// Exclusive end: [start, end)
		private bool IsInsideSessionOpenExclusive(DateTime t)
		{
			if (!IsSelectedWeekday(t.DayOfWeek)) return false;
			var start = GetSessionStart(t);
			var end = GetSessionEnd(t);
			return (t >= start && t < end);
		}

		private DateTime GetSessionStart(DateTime any)
		{
			return new DateTime(any.Year, any.Month, any.Day, StartHour, StartMinute, 0);
		}

		private DateTime GetSessionEnd(DateTime any)
		{
			return new DateTime(any.Year, any.Month, any.Day, EndHour, EndMinute, 0);
		}

		private double RoundToTick(double price)
		{
			return (TickSize > 0) ? Math.Round(price / TickSize) * TickSize : price;
		}

		/// <summary>
		/// The pen is rebuilt only when colour, width or stroke changes. It is frozen so rendering
		/// can share it, and its width is held to at least 0.5.
		/// </summary>
		private void EnsureGridPen()
		{
			bool needNew =
				_gridPen == null
				|| _gridPenColorCache != GridColor
				|| Math.Abs(_gridPenWidthCache - GridWidth) > double.Epsilon
				|| _gridPenStrokeCache != GridStroke;

			if (!needNew) return;

			var brush = new SolidColorBrush(GridColor);
			brush.Freeze();

			var pen = new Pen(brush, Math.Max(0.5, GridWidth));
			pen.DashStyle = ToDashStyle(GridStroke);
			pen.Freeze();

			_gridPen = pen;
			_gridPenColorCache = GridColor;
			_gridPenWidthCache = GridWidth;
			_gridPenStrokeCache = GridStroke;
		}
		#endregion

		#region Live Trading Button

		/// <summary>
		/// The live-trade toggle is added only when Backtest is off. It is built on the chart's UI
		/// thread because WPF controls belong to the dispatcher thread.
		/// </summary>
		private void AddUI()
		{
			// Panel section for backtesting return early
			if(Backtest)
			{
				return;
			}
			
			// bail if chart/control isn't ready
			if (Chart == null || Chart.ChartControl == null) return;

			// create on UI thread via Chart.ChartControl
			_liveTradeBtn = null;
			Chart.ChartControl.Dispatcher.Invoke(() =>
			{
				if (_liveTradeBtn != null)
				{
					// just toggle visibility if we've created it before
					_liveTradeBtn.Visibility = Visibility.Visible;
					RefreshLiveBtn(_liveTradeBtn);
					return;
				}

				var btn = new Button
				{
					Height = 24,
					Margin = new Thickness(2),
					ToolTip = "Toggle real-time order submission"
				};
				RefreshLiveBtn(btn);
				btn.Click += Button_Click;
				_liveTradeBtn = btn;

				Chart.AddControl(btn);
			});
		}

		private void RefreshLiveBtn(Button btn)
		{
			btn.Content = _rtExecEnabled ? "Live Trade: ON" : "Live Trade: OFF";
			btn.Background = new SolidColorBrush(_rtExecEnabled ? Colors.LightGreen : Colors.IndianRed);
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			var btn = (Button)sender;

			_rtExecEnabled = !_rtExecEnabled;
			RefreshLiveBtn(btn);

			// Safety: if disabling while RT, stop working entries immediately
			if (!_rtExecEnabled)
			{
				CancelAllEntryWorking();
				CancelScaleInOrder();
			}
		}
		#endregion

		#region Utility

		private static DashStyle ToDashStyle(GridStrokeStyle s)
		{
			switch (s)
			{
				case GridStrokeStyle.Solid: return DashStyles.Solid;
				case GridStrokeStyle.Dash: return DashStyles.Dash;
				case GridStrokeStyle.Dot: return DashStyles.Dot;
				case GridStrokeStyle.DashDot: return DashStyles.DashDot;
				case GridStrokeStyle.DashDotDot: return DashStyles.DashDotDot;
				default: return DashStyles.Dot;
			}
		}

		/// <summary>
		/// Price is clamped to the lowest and highest level of the live grid. With an empty grid it
		/// is returned unchanged.
		/// </summary>
		private double ClampToGridRange(double price)
		{
			if (_gridLevels == null || _gridLevels.Count == 0) return price;

			// find min/max across current grid window
			double min = double.MaxValue, max = double.MinValue;
			for (int i = 0; i < _gridLevels.Count; i++)
			{
				double v = _gridLevels[i];
				if (v < min) min = v;
				if (v > max) max = v;
			}

			if (min == double.MaxValue || max == double.MinValue) return price;

			if (price < min) return min;
			if (price > max) return max;
			return price;
		}

		/// <summary>
		/// Each bar adds a separately named segment from the previous target to the current one, so
		/// target changes show as steps. The chain restarts once the position clears.
		/// </summary>
		private void DrawTargetLine()
		{
			if (CurrentBar < 1) return;

			if (!PlotTargets)
			{
				_lastTargetForDraw = double.NaN;
				return;
			}

			// --- Latest target to draw (live BE/Profit while in a position) ---
			double latestTarget =
				(_inPosition && !double.IsNaN(_plannedTargetPrice)) ? _plannedTargetPrice
				: double.NaN; // draw nothing when we’re not in a position anymore

			if (!double.IsNaN(latestTarget))
			{
				var startY = double.IsNaN(_lastTargetForDraw) ? latestTarget : _lastTargetForDraw;

				// Unique per-bar name so each segment is kept
				var plotName = "TargetLine@" + CurrentBar;

				Draw.Line(
					this, plotName,
					1,
					startY,
					0,
					latestTarget,
					Brushes.Goldenrod,
					2,
					DashStyles.Solid,
					false
				);
			}

			_lastTargetForDraw = latestTarget;
		}

		#endregion MIsc

		#region MA Ind

		private enum SlopeDir { Up, Down, Flat }

		/// <summary>
		/// The chosen MA type picks both the indicator and its value series. If no series is bound,
		/// an exception is thrown so the strategy cannot run without an MA.
		/// </summary>
		private void CreateMAImpl(ScriptOptions opts)
		{
			_maSeries = null;
			_maInd = null;

			switch (MaType)
			{
				case OneParamMAType.WMA:
					{
						var ind = WMA(Input, MaPeriod, opts);
						_maInd = ind;
						_maSeries = ind.WMAValue;  // <-- keep Series, no .ToList()
						break;
					}
				case OneParamMAType.EMA:
					{
						var ind = EMA(Input, MaPeriod, opts);
						_maInd = ind;
						_maSeries = ind.MA;
						break;
					}
				case OneParamMAType.SMA:
					{
						var ind = SMA(Input, MaPeriod, opts);
						_maInd = ind;
						_maSeries = ind.MA;
						break;
					}
				case OneParamMAType.HMA:
					{
						var ind = HMA(Input, MaPeriod, opts);
						_maInd = ind;
						_maSeries = ind.HMAValue;
						break;
					}
			}

			if (_maSeries == null)
				throw new InvalidOperationException("MA series could not be bound (check chosen type is available).");

			EnsureMAColorMap();
		}

		private void EnsureMAColorMap()
		{
			if (_maInd == null) return;

			if (_maInd.Plots != null && _maInd.Plots.Count > 0)
			{
				if (_maInd.Plots[0].PlotColors == null)
					_maInd.Plots[0].PlotColors = new ColorMap(DataCalcContext);
			}
		}

		private void SetMAPlotColor(SlopeDir slope)
		{
			if (_maInd == null) return;

			Brush brush = slope switch
			{
				SlopeDir.Up => Brushes.Green,
				SlopeDir.Down => Brushes.Red,
				_ => Brushes.DarkGray
			};

			if (_maInd.Plots != null && _maInd.Plots.Count > 0 && _maInd.Plots[0].PlotColors != null)
				_maInd.Plots[0].PlotColors[0] = brush;
		}

		// MA series-based slope that works with Series<double>
		private SlopeDir BarSlope(int idx0, int idx1)
		{
			double c = _maSeries[idx0] - _maSeries[idx1];
			if (Math.Abs(c) <= MaFlatEpsilon) return SlopeDir.Flat;
			return (c > 0) ? SlopeDir.Up : SlopeDir.Down;
		}
		
		/// <summary>
		/// Tracks MA direction changes that arm trade cycles. Inside the session any new non-flat
		/// direction arms a cycle. On the first bar after close, the slope is compared with the
		/// last in-session slope. After that, a cycle arms on a change from the reference or from
		/// the current cycle.
		/// </summary>
		private void HandleMA()
		{
			if (_maSeries == null || CurrentBar < 2) return;

			bool inSess0 = IsInsideSessionOpenExclusive(DateTime[0]);
			bool inSess1 = IsInsideSessionOpenExclusive(DateTime[1]);

			SlopeDir slope = BarSlope(0, 1);
			SetMAPlotColor(slope);

			// ---- Boundaries ----
			if (inSess0 && !inSess1)
			{
				// Session start: reset per-session refs
				_lastInSessionSlope = SlopeDir.Flat;
				_lastObservedSlope = SlopeDir.Flat;
				_lastCycleArrowBar = -1;
			}
			else if (inSess0)
			{
				// In-session: track flips while the session is open
				if (slope != SlopeDir.Flat)
				{
					if (!_cycleArmed)
					{
						// Arm if we don't have a cycle yet, or first flip after reset,
						// or the cycle direction has just switched.
						if (_currentCycleDir == SlopeDir.Flat || slope != _currentCycleDir)
							StartNewCycleIfAllowed(slope);
					}
					else if (slope != _currentCycleDir)
					{
						// New flip within an open session
						StartNewCycleIfAllowed(slope);
					}
				}

				// Keep refs tidy for the last-in-session pass
				_lastInSessionSlope = slope;
				_lastObservedSlope = slope;
			}
			else if (inSess1 && !inSess0)
			{
				// First bar AFTER session close:
				// compare first post-session bar vs prior in-session slope,
				// but only accept a NEW direction on this first eval.
				_refSlope = _lastInSessionSlope;

				if (ShouldIgnoreCycle())
				{
					// When cycles are ignored, the last in-session direction is armed directly
					// without waiting for a new direction.
					if (_refSlope != SlopeDir.Flat)
						StartNewCycleIfAllowed(_refSlope); // unconditional arm
				}
				else
				{
					if (slope != SlopeDir.Flat &&
					   (_refSlope == SlopeDir.Flat || slope != _refSlope))
						StartNewCycleIfAllowed(slope);
				}

				_lastObservedSlope = slope;
			}
			else
			{
				// Post-session
				if (slope == SlopeDir.Flat)
					return;

				if (!_cycleArmed)
				{
					if (ShouldIgnoreCycle())
					{
						// Ignore the reference logic; arm on first non-flat
						StartNewCycleIfAllowed(slope);
					}
					else
					{
						bool firstEvalOK = (_refSlope == SlopeDir.Flat && slope != SlopeDir.Flat) ||
										   (_refSlope != SlopeDir.Flat && slope != _refSlope);
						if (firstEvalOK)
							StartNewCycleIfAllowed(slope);
					}
				}
				else if (slope != _currentCycleDir)
				{
					// Already armed: next flip starts a brand-new cycle
					StartNewCycleIfAllowed(slope);
				}

				_lastObservedSlope = slope;
			}
		}

		/// <summary>
		/// With Backtest off, cycle waiting is always skipped, whatever IgnoreCycle is set to.
		/// </summary>
		private bool ShouldIgnoreCycle()
		{
			return IgnoreCycle || !Backtest;
		}

		/// <summary>
		/// Same-direction re-arming is blocked only while disarmed after a cap hit and the slope
		/// has not left the cycle direction. Once the slope has flipped away and back, arming is
		/// allowed again.
		/// </summary>
		private void StartNewCycleIfAllowed(SlopeDir dir)
		{
			if (dir == SlopeDir.Flat) return;
			if (!_cycleArmed && _tradeDoneThisCycle && _lastObservedSlope == _currentCycleDir && dir == _currentCycleDir)
				return; // cap reached; require flip
			StartNewCycle(dir);
		}

		/// <summary>
		/// Starting a cycle resets the per-cycle trade count. The session count is unchanged.
		/// </summary>
		private void StartNewCycle(SlopeDir dir)
		{
			_cycleArmed = true;
			_currentCycleDir = dir;
			_tradeDoneThisCycle = false;
			_tradesThisCycle = 0;
		}
		
		// Trend-only MA close exit
		private void CheckTrendMAExit()
		{
			if (!_inPosition || _maSeries == null || TradeMode != TradeModeType.Trend) return;
			if (!CloseAboveBelowMaExit) return;

			double ma = _maSeries[0];

			// A close exactly on the MA also exits. The cycle is then re-armed in the current
			// slope direction, subject to the cap rule.
			if (_posSide > 0 && Close[0] <= ma)
			{
				// long → market close
				if (_exitStopOrder != null) CancelOrder(_exitStopOrder);
				if (_exitProfitOrder != null) CancelOrder(_exitProfitOrder);
				PlaceMarketExitOrder(true);
				ArmOnOppositeFlip();
			}
			else if (_posSide < 0 && Close[0] >= ma)
			{
				// short → market close
				if (_exitStopOrder != null) CancelOrder(_exitStopOrder);
				if (_exitProfitOrder != null) CancelOrder(_exitProfitOrder);
				PlaceMarketExitOrder(false);
				ArmOnOppositeFlip();
			}
		}

		private void MarkCycleStart(SlopeDir dir)
		{
			if (dir == SlopeDir.Flat) return;

			// limit to one per bar
			if (_lastCycleArrowBar == CurrentBar) return;

			var arrowDir = (dir == SlopeDir.Up)
				? Quasania.Chart.Enums.ArrowDirection.UpArrow
				: Quasania.Chart.Enums.ArrowDirection.DownArrow;

			// use Open[0] as price anchor
			var name = "MAcycle@" + CurrentBar;
			Draw.Arrow(this, arrowDir, name, 0, Open[0],
				Quasania.Chart.Enums.ArrowConnector.LastPoint,
				Brushes.SkyBlue);

			_lastCycleArrowBar = CurrentBar;
		}

		// Warm-up gate: require real MA data before arming cycles or entering
		private bool IsMAWarmedUp()
		{
			// By default we require at least MaPeriod bars processed
			// and at least 2 bars so Slope (i vs i-1) is safe.
			return CurrentBar >= Math.Max(MaPeriod, 2);
		}
		
		#endregion

		#region Limit Order FVG Logic

		// Nearest grid level BELOW price
		private bool TryFindNearestBelow(double price, out double level)
		{
			level = double.NaN;
			if (_gridLevels == null || _gridLevels.Count == 0) return false;

			double best = double.NaN;
			for (int i = 0; i < _gridLevels.Count; i++)
			{
				double v = _gridLevels[i];
				if (v < price && (double.IsNaN(best) || v > best)) best = v;
			}

			if (double.IsNaN(best)) return false;
			level = RoundToTick(best);
			return true;
		}

		// Nearest grid level ABOVE price
		private bool TryFindNearestAbove(double price, out double level)
		{
			level = double.NaN;
			if (_gridLevels == null || _gridLevels.Count == 0) return false;

			double best = double.NaN;
			for (int i = 0; i < _gridLevels.Count; i++)
			{
				double v = _gridLevels[i];
				if (v > price && (double.IsNaN(best) || v < best)) best = v;
			}

			if (double.IsNaN(best)) return false;
			level = RoundToTick(best);
			return true;
		}

		/// <summary>
		/// If the existing long entry is within half a tick of the requested level, it is kept.
		/// Otherwise it is cancelled and re-placed at the new nearest level as price moves.
		/// </summary>
		private bool PlaceOrChaseLongLimit(double price)
		{
			// If we already have a live long entry at the same level, leave it alone
			if (_entryOrderLong != null && Math.Abs(_activeLongEntryPrice - price) <= (TickSize > 0 ? TickSize * 0.5 : 1e-9))
				return true;

			// Otherwise cancel & re-place at the new level (chase)
			CancelOrderIfExists(ref _entryOrderLong);
			_entryLongPlaced = false;
			_entryLongPlacedBars = 0;

			var placed = TryPlaceLongLimit(price);
			if (placed) _activeLongEntryPrice = price;   // store active level
			return placed;
		}
		
		private bool PlaceOrChaseLongStop(double trigger)
		{
			// keep if same trigger
			if (_entryOrderLong != null && Math.Abs(_activeLongEntryPrice - trigger) <= (TickSize > 0 ? TickSize * 0.5 : 1e-9))
				return true;

			CancelOrderIfExists(ref _entryOrderLong);
			_entryLongPlaced = false;
			_entryLongPlacedBars = 0;

			bool placed = TryPlaceLongStopMarket(trigger);
			if (placed) _activeLongEntryPrice = trigger;
			return placed;
		}


		private bool PlaceOrChaseShortLimit(double price)
		{
			if (_entryOrderShort != null && Math.Abs(_activeShortEntryPrice - price) <= (TickSize > 0 ? TickSize * 0.5 : 1e-9))
				return true;

			CancelOrderIfExists(ref _entryOrderShort);
			_entryShortPlaced = false;
			_entryShortPlacedBars = 0;

			var placed = TryPlaceShortLimit(price);
			if (placed) _activeShortEntryPrice = price;
			return placed;
		}

		private bool PlaceOrChaseShortStop(double trigger)
		{
			if (_entryOrderShort != null && Math.Abs(_activeShortEntryPrice - trigger) <= (TickSize > 0 ? TickSize * 0.5 : 1e-9))
				return true;

			CancelOrderIfExists(ref _entryOrderShort);
			_entryShortPlaced = false;
			_entryShortPlacedBars = 0;

			bool placed = TryPlaceShortStopMarket(trigger);
			if (placed) _activeShortEntryPrice = trigger;
			return placed;
		}

		private void CancelAllEntryWorking()
		{
			if (_entryOrderLong != null) CancelOrder(_entryOrderLong);
			if (_entryOrderShort != null) CancelOrder(_entryOrderShort);
			_entryOrderLong = _entryOrderShort = null;

			_entryLongPlaced = false; _entryLongPlacedBars = 0; _activeLongEntryPrice = double.NaN;
			_entryShortPlaced = false; _entryShortPlacedBars = 0; _activeShortEntryPrice = double.NaN;
		}

		/// <summary>
		/// Every guard that fails cancels all working entries, so no entry stays working while any
		/// condition for it is false.
		/// </summary>
		private void HandleEntries()
		{
			// --- Global guards ---
			if (!IsMAWarmedUp())
			{
				// Ensure no entries (or stale working entries) exist before signal density is acceptable
				CancelAllEntryWorking();
				return;
			}
			if (ExtendTradingPeriod && IsLastInsideBarOfSession())
			{
				CancelAllEntryWorking();
				return;
			}
			if (!_tradingSessionOpen && !ExtendTradingPeriod)
			{
				CancelAllEntryWorking();
				return;
			}

			// Already have a position - handled by MaintainOpenPosition
			if ((_inPosition || _posSide != 0) || _posQty > 0)
			{
				CancelAllEntryWorking();
				return;
			}

			// Need a valid grid
			if (_gridLevels == null || _gridLevels.Count == 0)
			{
				CancelAllEntryWorking();
				return;
			}

			if (_maSeries == null || CurrentBar < 1)
			{
				CancelAllEntryWorking();
				return;
			}
			if (!_cycleArmed)
			{
				CancelAllEntryWorking();
				return;
			}
			// Reaching the cycle cap here also marks the cycle done, which blocks same-direction
			// re-arming.
			if (MaxTradesPerCycle > 0 && _tradesThisCycle >= MaxTradesPerCycle)
			{
				_tradeDoneThisCycle = true;
				CancelAllEntryWorking();
				return;
			}

			// Global session filter
			if (!RangePctPass())
			{
				CancelAllEntryWorking();
				return;
			}

			// --- MA slope & price relation (decoupled: entries keep updating post-session until extended flips) ---
			SlopeDir slope = BarSlope(0, 1);
			if (slope == SlopeDir.Flat)
			{
				CancelAllEntryWorking();
				return;
			}

			// Trend vs CounterTrend decides who gets long vs short:
			//   Trend      -> long signal when MA UP & Close>MA; short when MA DOWN & Close<MA  (standard)
			//   CounterTrend -> flips the MA conditions: long signal when MA DOWN & Close<MA; short when MA UP & Close>MA
			bool canLong, canShort;
			var maVal = _maSeries[0];
			if (TradeMode == TradeModeType.Trend)
			{
				canLong = (slope == SlopeDir.Up) && (Close[0] > maVal);
				canShort = (slope == SlopeDir.Down) && (Close[0] < maVal);
			}
			else // CounterTrend = flipped MA conditions
			{
				canLong = (slope == SlopeDir.Down) && (Close[0] < maVal);
				canShort = (slope == SlopeDir.Up) && (Close[0] > maVal);
			}

			// --- Nearest-level pickers (Trend: enforce sane directionality) ---
			var close = Close[0];
			double eps = TickSize > 0 ? TickSize * 0.5 : 1e-9;

			double longLevel = double.NaN;
			bool longPicked = false;

			double shortLevel = double.NaN;
			bool shortPicked = false;

			if (canLong)
			{
				if (EntryStyle == EntryOrderStyle.Limit)
				{
					// Nearest BELOW; in Trend keep it at/above MA
					longPicked = (TradeMode == TradeModeType.Trend)
						? TryFindNearestBelowBounded(close, maVal, out longLevel)
						: TryFindNearestBelow(close, out longLevel);
				}
				else
				{
					// Nearest ABOVE; in Trend also "breaks out" by allowing >= MA
					longPicked = TryFindNearestAbove(close, out longLevel);
					// In Trend mode a long stop entry must trigger at a level that is not below
					// the MA.
					if (TradeMode == TradeModeType.Trend && longPicked)
					{
						if (longLevel < maVal - eps) longPicked = false;
					}
				}

				// Must be a grid level
				if (longPicked) longPicked = IsPriceOnCurrentGrid(longLevel);

				// For target-cap, ensure first profit grid above entry also exists
				if (longPicked && CapTargetsToGrid)
				{
					double firstTarget = ProfitGridFromAverage(longLevel, +1, Math.Max(1, TargetLevels));
					if (!IsPriceOnCurrentGrid(firstTarget)) longPicked = false;
				}
			}

			if (canShort)
			{
				if (EntryStyle == EntryOrderStyle.Limit)
				{
					// Nearest ABOVE; in Trend keep it at/below MA
					shortPicked = (TradeMode == TradeModeType.Trend)
						? TryFindNearestAboveCapped(close, maVal, out shortLevel)
						: TryFindNearestAbove(close, out shortLevel);
				}
				else
				{
					// Nearest BELOW; in Trend also "breaks out" by allowing <= MA
					shortPicked = TryFindNearestBelow(close, out shortLevel);
					if (TradeMode == TradeModeType.Trend && shortPicked)
					{
						if (shortLevel > maVal + eps) shortPicked = false;
					}
				}

				if (shortPicked) shortPicked = IsPriceOnCurrentGrid(shortLevel);

				// For target-cap, ensure first profit grid below entry also exists
				if (shortPicked && CapTargetsToGrid)
				{
					double firstTarget = ProfitGridFromAverage(shortLevel, -1, Math.Max(1, TargetLevels));
					if (!IsPriceOnCurrentGrid(firstTarget)) shortPicked = false;
				}
			}

			// --- Arbitrate which side to arm this bar ---
			if (canLong && longPicked)
			{

				// Opposite side housekeeping
				if (_entryOrderShort != null)
				{
					CancelOrderIfExists(ref _entryOrderShort);
					_entryShortPlaced = false;
					_activeShortEntryPrice = double.NaN;
				}

				// Long places as LIMIT or STOP-MARKET
				if (EntryStyle == EntryOrderStyle.Limit)
					PlaceOrChaseLongLimit(longLevel);
				else
					PlaceOrChaseLongStop(longLevel);

				// Also make sure any short entry is cleared (redundant but safe)
				if (_entryOrderShort != null)
				{
					CancelOrderIfExists(ref _entryOrderShort);
					_entryShortPlaced = false;
					_activeShortEntryPrice = double.NaN;
				}
			}
			else if (canShort && shortPicked)
			{

				// Opposite side housekeeping
				if (_entryOrderLong != null)
				{
					CancelOrderIfExists(ref _entryOrderLong);
					_entryLongPlaced = false;
					_activeLongEntryPrice = double.NaN;
				}

				// Short places as LIMIT or STOP-MARKET
				if (EntryStyle == EntryOrderStyle.Limit)
					PlaceOrChaseShortLimit(shortLevel);
				else
					PlaceOrChaseShortStop(shortLevel);

				// Also clear any long entry (redundant but safe)
				if (_entryOrderLong != null)
				{
					CancelOrderIfExists(ref _entryOrderLong);
					_entryLongPlaced = false;
					_activeLongEntryPrice = double.NaN;
				}
			}
			else
			{
				// Neither side valid this bar -> keep book clean
				CancelAllEntryWorking();
			}
		}

		// Called after an MA-close exit: re-arm a cycle in the current MA direction if allowed.
		private void ArmOnOppositeFlip()
		{
			var dir = BarSlope(0, 1);
			if (dir == SlopeDir.Flat) return;

			StartNewCycleIfAllowed(dir);
		}

		private void ClearPositionState()
		{
			_inPosition = false;
			_posSide = 0;
			_posQty = 0;
			_posAvg = 0;
			_posAnchor = 0;
			_scaleCount = 0;
			_plannedStopPrice = double.NaN;
			_plannedTargetPrice = double.NaN;
			_scaleWorkingPrice = double.NaN;
			_targetIsBE = false;

			_activeLongEntryPrice = double.NaN;
			_activeShortEntryPrice = double.NaN;

			_lastTargetForDraw = double.NaN;
		}

		// ---------- Scale-in ----------

		private void CancelScaleInOrder()
		{
			if (_scaleInOrder != null) CancelOrder(_scaleInOrder);
			_scaleInOrder = null;
			_scaleWorkingPrice = double.NaN;
		}
		#endregion

		#region Limit Order Rounding and Safety

		// ceil/floor to tick
		private double CeilToTick(double price)
		{
			if (TickSize <= 0) return price;
			return Math.Ceiling(price / TickSize) * TickSize;
		}

		private double FloorToTick(double price)
		{
			if (TickSize <= 0) return price;
			return Math.Floor(price / TickSize) * TickSize;
		}

		// choose the safe side for break-even after fee
		private double RoundBEToSafeTick(double avg, int side, double rawBE)
		{
			return side > 0 ? CeilToTick(rawBE)   // long: above avg so fee cannot flip win→loss
				: FloorToTick(rawBE);   // short: below avg similarly
		}

		// ---------- Grid level helpers ----------

		// Nearest grid level below price that is >= lowerBound (keeps long limit entries at/above MA in Trend mode)
		private bool TryFindNearestBelowBounded(double price, double lowerBound, out double level)
		{
			level = double.NaN;
			if (_gridLevels == null || _gridLevels.Count == 0) return false;

			double best = double.NaN;
			double eps = TickSize > 0 ? TickSize * 0.5 : 1e-9;

			for (int i = 0; i < _gridLevels.Count; i++)
			{
				double v = _gridLevels[i];
				if (v < price - eps && v >= lowerBound - eps)
				{
					if (double.IsNaN(best) || v > best) best = v;
				}
			}

			if (double.IsNaN(best)) return false;
			level = RoundToTick(best);
			return true;
		}

		private bool TryFindNearestAboveCapped(double price, double upperBound, out double level)
		{
			level = double.NaN;
			if (_gridLevels == null || _gridLevels.Count == 0) return false;

			double best = double.NaN;
			double eps = TickSize > 0 ? TickSize * 0.5 : 1e-9;

			for (int i = 0; i < _gridLevels.Count; i++)
			{
				double v = _gridLevels[i];
				if (v > price + eps && v <= upperBound + eps)
				{
					if (double.IsNaN(best) || v < best) best = v;
				}
			}

			if (double.IsNaN(best)) return false;
			level = RoundToTick(best);
			return true;
		}

		// Checks if price lies on any current grid level (with a tiny tolerance)
		private bool IsPriceOnCurrentGrid(double price)
		{
			if (_gridLevels == null || _gridLevels.Count == 0) return false;

			// tick-based micro-tolerance
			double tol = (TickSize > 0) ? TickSize * 0.25 : 1e-9;

			for (int i = 0; i < _gridLevels.Count; i++)
			{
				if (Math.Abs(_gridLevels[i] - price) <= tol) return true;
			}
			return false;
		}

		private double Tiny() { return TickSize > 0 ? TickSize * 0.1 : 1e-9; }

		/// <summary>
		/// The session range as a percent of the lower bound: 100 to 105 gives 5%. It is NaN when
		/// the range is empty or lower is under a tenth of a tick, and a NaN result fails the
		/// filter.
		/// </summary>
		private double SessionRangePercent()
		{
			if (_sessionRanges == null) return double.NaN;

			var upper = _sessionRanges.Upper[0];
			var lower = _sessionRanges.Lower[0];
			if (upper <= lower) return double.NaN;

			double denom = Math.Abs(lower);
			if (denom < Tiny()) return double.NaN; // avoid DBZ on bogus lower

			return ((upper - lower) / denom) * 100.0;
		}

		/// <summary>
		/// With both filters off, every session passes. If either filter is on, an unmeasurable
		/// range blocks entries.
		/// </summary>
		private bool RangePctPass()
		{
			if (!UseMinRangePct && !UseMaxRangePct) return true;
			double pct = SessionRangePercent();
			if (double.IsNaN(pct)) return false;
			if (UseMinRangePct && pct < MinRangePct) return false;
			if (UseMaxRangePct && pct > MaxRangePct) return false;
			return true;
		}
		#endregion

		#region State resets

		/// <summary>
		/// Called on SetDefaults before indicators are re-created. Lists are replaced rather than
		/// cleared, so history from an earlier run cannot carry over.
		/// </summary>
		private void ResetRuntimeFields()
		{
			_tradingSessionOpen = false;
			_tradeSessionStartBarIndex = 0;

			_tradeDoneThisCycle = false;

			// MA
			_maSeries = null;
			_maInd = null;
			_lastInSessionSlope = SlopeDir.Flat;
			_lastObservedSlope = SlopeDir.Flat;
			_currentCycleDir = SlopeDir.Flat;
			_lastCycleArrowBar = -1;
			_cycleArmed = false;
			_refSlope = SlopeDir.Flat;

			// Entries
			_entryOrderLong = null;
			_entryOrderShort = null;
			_entryLongPlaced = false;
			_entryShortPlaced = false;
			_entryLongPlacedBars = 0;
			_entryShortPlacedBars = 0;
			_activeLongEntryPrice = double.NaN;
			_activeShortEntryPrice = double.NaN;
			_initialEntriesThisTradingSession = 0;
			_tradesThisCycle = 0;

			// Risk/ATM
			_scaleInOrder = null;
			_scaleWorkingPrice = double.NaN;
			_gridStep = double.NaN;
			_plannedStopPrice = double.NaN;
			_plannedTargetPrice = double.NaN;
			_lastTargetForDraw = double.NaN;
			ClearPositionState();

			// Exit orders
			_exitProfitOrder = null;
			_exitStopOrder = null;
			_exitMarketOrder = null;

			// Grid / drawing
			_gridLevels = new List<double>();
			_gridLevelsStartBarIndex = 0;
			_gridDrawEnabled = false;

			// Builder
			_builderLiveActive = false;
			_builderLastUpper = 0;
			_builderLastLower = 0;
			_builderLevels = new List<double>();

			// Next-session snapshot
			_nextSessionLevels = new List<double>();
			_hasNextSessionLevels = false;

			// Pen
			_gridPen = null;
			_gridPenWidthCache = 0;

			// History
			_gridHistory = new List<GridWindow>();

			// Threading
			_rtExecEnabled = false;
		}
		#endregion
	}
}
