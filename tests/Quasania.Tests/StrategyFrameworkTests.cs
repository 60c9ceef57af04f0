/*
 * The strategy runner is run over candle lists built by hand, with prices picked so every fill,
 * profit and indicator value can be worked out on paper. The Run helper hands the same bar list to
 * any series request and asks for an hourly series. The first test instead serves hourly and daily
 * lists that agree with each other. Small nested strategies submit planned orders and record what
 * they see in their callbacks: positions at fill, order updates and indicator values. The tests
 * cover stop, limit and market fills, OCO cancellation, rerunning the same strategy, CalcStat's
 * statistics and pain limits, and the values of the default indicators.
 */
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataCalc;
using Quasania.Core.DataCalc.CalcStat;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Custom.Indicators.Default;
using Quasania.Custom.Strategies;
using Quasania.Custom.Strategies.Default;

namespace Quasania.Tests
{
    public class StrategyFrameworkTests
    {
        private static readonly DateTime Start = new DateTime(2024, 1, 1);

        [Fact]
        public async Task StrategyX_PrintsDailyCloseOnceTwoDailyBarsExist()
        {
            // 72 hourly bars cover three days. Bar i opens at 100 + i and closes at 100.5 + i,
            // with volume 10.
            List<ICandle> hourly = Enumerable.Range(0, 72)
                .Select(i => (ICandle)new Candle(Start.AddHours(i), 100 + i, 101 + i, 99 + i, 100.5 + i, 10))
                .ToList();
            // Each daily bar is built from the matching 24 hourly bars. For day 0 that gives open
            // 100 (first hour), high 124 (101 + 23), low 99, close 123.5 (100.5 + 23) and volume
            // 240 (24 × 10).
            List<ICandle> daily = Enumerable.Range(0, 3)
                .Select(i => (ICandle)new Candle(Start.AddDays(i), 100 + 24 * i, 124 + 24 * i, 99 + 24 * i, 123.5 + 24 * i, 240))
                .ToList();
            ListOutput output = new ListOutput();
            // Daily series requests get the daily list, and any other request gets the hourly
            // list.
            StrategyRunner runner = new StrategyRunner(
                p => Task.FromResult<IEnumerable<ICandle>>(p.DataSeriesType == DataSeriesType.Day ? daily : hourly), output);

            await runner.RunAsync(new StrategyX(), new DataSeriesParams { DataSeriesType = DataSeriesType.Hour, DataSeriesValue = 1 });

            // ClearDebug in Configure, then one line per hourly bar.
            Assert.Equal(1, output.Clears);
            // StrategyX prints exactly one line for each of the 72 hourly bars.
            Assert.Equal(72, output.Lines.Count);
            // The second daily bar (Jan 2) is complete at the end of the hourly bar of Jan 2, 23:00.
            Assert.All(output.Lines.Take(47), line => Assert.DoesNotContain("Close D1", line));
            // Lines[47] belongs to hourly bar 47, which is Jan 2 at 23:00. The daily close shown
            // is day 1's close, 123.5 + 24 = 147.5.
            Assert.Contains($"Close D1={123.5 + 24}", output.Lines[47]);
            Assert.Contains($"DateTime D1: {Start.AddDays(1)}", output.Lines[47]);
            // The last hourly bar shows day 2's close, 123.5 + 48 = 171.5.
            Assert.Contains($"Close D1={123.5 + 48}", output.Lines[71]);
        }

        [Fact]
        public async Task StopMarketEntry_FillsOnLaterBarAndStopExitClosesOneTrade()
        {
            List<ICandle> bars = Bars(
                (100, 101, 99, 100),
                (100, 102, 99, 101), // entry stop 105 submitted here
                (101, 104, 100, 103), // not reached
                (104, 107, 103, 106), // filled at 105; stop exit at 103 submitted
                (106, 108, 104, 107), // not reached
                (105, 105, 101, 102)); // stop exit filled at 103
            // A quantity of 2 shows that the exit takes its size from the position rather than a
            // fixed 1.
            PlannedTradesStrategy strategy = new PlannedTradesStrategy(quantity: 2);
            // Bar index 1 is planned: a buy stop at 105 and, once that fills, an exit at 103,
            // which lies below the fill and so becomes a stop.
            strategy.Plans[1] = (105, 103);

            StrategyRunResult result = await Run(strategy, bars);

            Order entry = result.Orders[0];
            Order exit = result.Orders[1];
            Assert.Equal(OrderState.Filled, entry.OrderState);
            Assert.Equal(105, entry.FillPrice);
            // Bar 3 starts three hours after Start, which is when the entry filled.
            Assert.Equal(Start.AddHours(3), entry.OrderFillDate);
            // The exit was sized from LastPosition inside OnExecutionUpdate of the entry.
            Assert.Equal(2, exit.Quantity);
            Assert.Equal(103, exit.FillPrice);
            // The position is already long 2 at 105 when OnExecutionUpdate reports the entry fill.
            Assert.Equal(new[] { (MarketPosition.Long, 2d, 105d) }, strategy.PositionsSeenOnEntryFill);
            ITrade trade = Assert.Single(result.Trades);
            Assert.Equal(3, trade.EntryBar);
            Assert.Equal(5, trade.ExitBar);
            // Selling 2 at 103 after buying at 105 gives (103 − 105) × 2 = −4.
            Assert.Equal(-4, trade.Profit);
            Assert.Equal(MarketPosition.Flat, strategy.LastPosition.MarketPosition);
        }

        [Fact]
        public async Task CalcStat_OnRunTrades_GivesWinRateProfitFactorAndMaxDrawdown()
        {
            // Trade 1 enters at 101 on bar 2 and exits with a limit at 111 on bar 3. Trade 2
            // enters at 101 on bar 5 and exits with a stop at 97 on bar 6, whose open of 99 lies
            // above it. Trade 3 enters at 101 on bar 8 and exits with a limit at 107 on bar 9.
            StrategyRunResult result = await Run(ThreeTradesStrategy(), ThreeTradesBars());

            Assert.Equal(new[] { 10d, -4d, 6d }, result.Trades.Select(t => t.Profit));
            Dictionary<AnalyticalFeature, object> stats = result.Statistics;
            Assert.Equal(3, stats[AnalyticalFeature.TotalNoOfTrades]);
            // Two wins of three; wins 16 against losses 4; equity 10, 6, 12 falls 4 below its peak.
            Assert.Equal(66.6667, (double)stats[AnalyticalFeature.WinRatePercent]);
            Assert.Equal(4d, (double)stats[AnalyticalFeature.ProfitFactor]);
            Assert.Equal(-4d, (double)stats[AnalyticalFeature.MaxDDAmount]);
            // Without risk levels, no trade marks a pain point and the index stays −1.
            Assert.Equal(-1, result.PainTradeIndex);
        }

        [Fact]
        public async Task OcoExits_TargetFillCancelsStop()
        {
            List<ICandle> bars = Bars(
                (100, 100, 100, 100), // market entry submitted
                (100, 101, 99, 100), // entry filled at the open; target 105 and stop 95 submitted
                (102, 106, 101, 105)); // target reached
            OcoStrategy strategy = new OcoStrategy();

            StrategyRunResult result = await Run(strategy, bars);

            // Entry at the bar 1 open of 100 and exit at the 105 target: profit 5.
            Assert.Equal(5, Assert.Single(result.Trades).Profit);
            Assert.Equal(OrderState.Filled, strategy.Target.OrderState);
            Assert.Equal(OrderState.Cancelled, strategy.Stop.OrderState);
            // Updates keeps the state each update reported. It records the Cancelled update the
            // stop received, not just the stop's final state.
            Assert.Contains((strategy.Stop, OrderState.Cancelled), strategy.Updates);
            Assert.Equal(MarketPosition.Flat, strategy.LastPosition.MarketPosition);
        }

        [Fact]
        public async Task SecondRunOfSameStrategy_StartsFlatWithoutEarlierTrades()
        {
            PlannedTradesStrategy strategy = ThreeTradesStrategy();
            await Run(strategy, ThreeTradesBars());

            // The same instance runs again with its Plans kept. Getting the same three trades and
            // only 6 orders (one entry and one exit each), not 12, shows the earlier run's orders
            // and position do not carry over.
            StrategyRunResult second = await Run(strategy, ThreeTradesBars());

            Assert.Equal(new[] { 10d, -4d, 6d }, second.Trades.Select(t => t.Profit));
            Assert.Equal(6, second.Orders.Count);
        }

        [Fact]
        public async Task CalcStat_PainLimitOnTradeLoss_CutsSeriesAtBreachingTrade()
        {
            StrategyRunResult result = await Run(ThreeTradesStrategy(), ThreeTradesBars());
            // The limit applies to the loss of a single trade, at −3. Trade 2's −4 is the only
            // loss.
            RiskLevel limit = new RiskLevel(AnalyticalFeature.MaxTradeLoss, -3);

            Dictionary<AnalyticalFeature, object> stats = new CalcStat().Calc(result.Trades, out int painTradeIndex, new[] { limit });

            // -4 is below -3 * 1.1, so the series stops at the second trade.
            Assert.Equal(1, painTradeIndex);
            // CalcStat marks the breached limit and writes the value it found into OSValue.
            Assert.True(limit.IsFalse);
            Assert.Equal(-4, limit.OSValue);
            // The statistics cover only the trades up to the breaching one, so one win in two
            // gives 50%.
            Assert.Equal(2, stats[AnalyticalFeature.TotalNoOfTrades]);
            Assert.Equal(50d, (double)stats[AnalyticalFeature.WinRatePercent]);
        }

        [Fact]
        public async Task DefaultIndicators_MatchValuesWorkedOutByHand()
        {
            // Closes 10, 11, 13, 12, 15; every high is close + 1 and every low close - 1.
            double[] closes = { 10, 11, 13, 12, 15 };
            List<ICandle> bars = closes.Select((c, i) => (ICandle)new Candle(Start.AddHours(i), c, c + 1, c - 1, c, 1)).ToList();
            IndicatorProbeStrategy strategy = new IndicatorProbeStrategy();

            await Run(strategy, bars);

            // EMA(3), k = 0.5: 10, 10.5, 11.75, 11.875, 13.4375.
            Assert.Equal(new[] { 10, 10.5, 11.75, 11.875, 13.4375 }, strategy.Values["EMA"]);
            // SMA(3) over the bars so far, at most 3.
            AssertClose(new[] { 10, 10.5, 34 / 3d, 12, 40 / 3d }, strategy.Values["SMA"]);
            // WMA(3), weights 3, 2, 1 from the newest: bar 4 = (3*15 + 2*12 + 13) / 6.
            AssertClose(new[] { 10, (2 * 11 + 10) / 3d, (3 * 13 + 2 * 11 + 10) / 6d, (3 * 12 + 2 * 13 + 11) / 6d, 82 / 6d }, strategy.Values["WMA"]);
            // ATR(3): true ranges 2, 2, 3, 2, 4; running mean, then (2 * ATR + TR) / 3.
            AssertClose(new[] { 2, 2, 7 / 3d, 20 / 9d, 76 / 27d }, strategy.Values["ATR"]);
            // MACD(2, 4, 2): fast k = 2/3, slow k = 0.4, signal k = 2/3.
            double fast2 = 110 / 9d, slow2 = 11.44;
            // Bar 1: fast EMA 10 + 2/3 × (11 − 10) = 32/3, slow EMA 10 + 0.4 × 1 = 10.4, so MACD =
            // 32/3 − 10.4 = 4/15.
            Assert.Equal(4 / 15d, strategy.Values["MACD"][1], 10);
            // On bar 0 both EMAs are 10, so MACD and its average start at 0. Bar 1's average is 0
            // + 2/3 × 4/15 = 8/45.
            Assert.Equal(8 / 45d, strategy.Values["Average"][1], 10);
            // Bar 2: fast 32/3 + 2/3 × (13 − 32/3) = 110/9, slow 10.4 + 0.4 × (13 − 10.4) = 11.44.
            Assert.Equal(fast2 - slow2, strategy.Values["MACD"][2], 10);
            Assert.Equal(2 / 3d * (fast2 - slow2) + 1 / 3d * (8 / 45d), strategy.Values["Average"][2], 10);
        }

        /// <summary>
        /// Compares to 10 decimal places, because values such as 34/3 or 76/27 cannot match exactly
        /// in doubles.
        /// </summary>
        private static void AssertClose(double[] expected, List<double> actual)
        {
            Assert.Equal(expected.Length, actual.Count);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i], actual[i], 10);
            }
        }

        /// <summary>
        /// The callback returns the same bars whatever series is asked for, and the printed output
        /// is collected but never read.
        /// </summary>
        private static Task<StrategyRunResult> Run(StrategyBase strategy, List<ICandle> bars)
        {
            StrategyRunner runner = new StrategyRunner(p => Task.FromResult<IEnumerable<ICandle>>(bars), new ListOutput());
            return runner.RunAsync(strategy, new DataSeriesParams { DataSeriesType = DataSeriesType.Hour, DataSeriesValue = 1 });
        }

        private static List<ICandle> Bars(params (double O, double H, double L, double C)[] prices)
        {
            // Bar i starts i hours after Start and has volume 1, so bar indexes match the hour
            // offsets used in the tests.
            return prices.Select((p, i) => (ICandle)new Candle(Start.AddHours(i), p.O, p.H, p.L, p.C, 1)).ToList();
        }

        private static PlannedTradesStrategy ThreeTradesStrategy()
        {
            PlannedTradesStrategy strategy = new PlannedTradesStrategy(quantity: 1);
            // Plans are keyed by the bar the entry stop is submitted on, and the fill comes on a
            // later bar that trades through 101.
            strategy.Plans[1] = (101, 111); // +10 at a limit exit
            strategy.Plans[4] = (101, 97); // -4 at a stop exit
            strategy.Plans[7] = (101, 107); // +6 at a limit exit
            return strategy;
        }

        private static List<ICandle> ThreeTradesBars()
        {
            // Flat bars at 100 hold the position flat between trades. Bars 2, 5 and 8 reach 102 to
            // fill the 101 entry stops, and bars 3, 6 and 9 reach each exit price.
            return Bars(
                (100, 100, 100, 100),
                (100, 100, 100, 100),
                (100, 102, 100, 101),
                (105, 112, 104, 110),
                (100, 100, 100, 100),
                (100, 102, 100, 101),
                (99, 100, 96, 97),
                (100, 100, 100, 100),
                (100, 102, 100, 101),
                (103, 108, 102, 107));
        }

        /// <summary>
        /// Goes long with a buy stop-market order on the planned bars and, once filled, exits at
        /// the planned price: a limit above the fill, a stop-market below it.
        /// </summary>
        private class PlannedTradesStrategy : Strategy
        {
            /// <summary>
            /// Size of each entry. Exits take the size of the position instead.
            /// </summary>
            private readonly double _quantity;

            public PlannedTradesStrategy(double quantity)
            {
                _quantity = quantity;
            }

            /// <summary>
            /// Maps a bar index to the entry stop price submitted on that bar and the exit price
            /// used after it fills.
            /// </summary>
            public Dictionary<int, (double Entry, double Exit)> Plans { get; } = new Dictionary<int, (double Entry, double Exit)>();

            public List<(MarketPosition, double, double)> PositionsSeenOnEntryFill { get; } = new List<(MarketPosition, double, double)>();

            /// <summary>
            /// Kept from the planned bar because OnExecutionUpdate receives only the order, not the
            /// plan it came from.
            /// </summary>
            private double _plannedExit;

            public override void OnBarUpdate()
            {
                // A plan for a bar on which the position is not flat is skipped, so at most one
                // planned trade is open at a time.
                if (Plans.TryGetValue(CurrentBar, out (double Entry, double Exit) plan) && LastPosition.MarketPosition == MarketPosition.Flat)
                {
                    _plannedExit = plan.Exit;
                    SubmitOrder(0, OrderAction.Buy, OrderType.StopMarket, _quantity, 0, plan.Entry, "", "Entry");
                }
            }

            public override void OnExecutionUpdate(Order order)
            {
                // Only a historical fill of an order named "Entry" submits an exit. The exit's own
                // fill returns here and submits nothing.
                if (order.OrderState != OrderState.Filled || State != State.Historical || order.Name != "Entry")
                {
                    return;
                }

                PositionsSeenOnEntryFill.Add((LastPosition.MarketPosition, LastPosition.Quantity, LastPosition.AverageEntryPrice));
                // An exit above the fill price is a limit target and one below is a stop. For
                // example, 111 against a fill of 101 gives a limit, and 97 gives a stop.
                bool target = _plannedExit > order.FillPrice;
                SubmitOrder(Element: 0,
                            orderAction: OrderAction.Sell,
                            orderType: target ? OrderType.Limit : OrderType.StopMarket,
                            quantity: LastPosition.Quantity,
                            limitPrice: target ? _plannedExit : 0,
                            stopPrice: target ? 0 : _plannedExit,
                            signalName: string.Empty,
                            orderName: "Exit");
            }
        }

        /// <summary>
        /// Buys at market on the first bar and, once filled, puts a target and a stop in one OCO
        /// group.
        /// </summary>
        private class OcoStrategy : Strategy
        {
            public Order Target { get; private set; }

            public Order Stop { get; private set; }

            public List<(Order, OrderState)> Updates { get; } = new List<(Order, OrderState)>();

            public override void OnBarUpdate()
            {
                if (CurrentBar == 0)
                {
                    SubmitOrder(0, OrderAction.Buy, OrderType.Market, 1, 0, 0, "", "Entry");
                }
            }

            /// <summary>
            /// Records every order update with the state it had at that moment, since the Order
            /// object's state changes later.
            /// </summary>
            public override void OnOrderUpdate(Order order)
            {
                Updates.Add((order, order.OrderState));
                if (order.Name == "Entry" && order.OrderState == OrderState.Filled)
                {
                    // Target and stop share the OCO group "oco1", so when the target fills the
                    // stop is cancelled.
                    Target = SubmitOrder(0, OrderAction.Sell, OrderType.Limit, 1, 105, 0, "oco1", "Target");
                    Stop = SubmitOrder(0, OrderAction.Sell, OrderType.StopMarket, 1, 0, 95, "oco1", "Stop");
                }
            }
        }

        /// <summary>
        /// Makes the default indicators in DataLoaded, without plots, and records their values.
        /// </summary>
        private class IndicatorProbeStrategy : Strategy
        {
            private EMA _ema;
            private SMA _sma;
            private WMA _wma;
            private ATR _atr;
            private MACD _macd;

            public Dictionary<string, List<double>> Values { get; } = new Dictionary<string, List<double>>
            {
                { "EMA", new List<double>() },
                { "SMA", new List<double>() },
                { "WMA", new List<double>() },
                { "ATR", new List<double>() },
                { "MACD", new List<double>() },
                { "Average", new List<double>() }
            };

            public override void OnStateChanged()
            {
                // The indicators are made once, in DataLoaded, with plots and panes hidden.
                if (State == State.DataLoaded)
                {
                    ScriptOptions hidden = new ScriptOptions { ShowPlots = false, ShowPanes = false };
                    // EMA is fed Close and WMA and MACD are fed Input. SMA and ATR take no input
                    // argument here.
                    _ema = EMA(Close, 3, hidden);
                    _sma = SMA(3, hidden);
                    _wma = WMA(Input, 3, hidden);
                    _atr = ATR(3, hidden);
                    _macd = MACD(Input: Input, Fast: 2, Slow: 4, Smooth: 2, Options: hidden);
                }
            }

            public override void OnBarUpdate()
            {
                // Index 0 reads each indicator's value on the bar being processed, giving one
                // value per bar in each list.
                Values["EMA"].Add(_ema[0]);
                Values["SMA"].Add(_sma.MA[0]);
                Values["WMA"].Add(_wma.WMAValue[0]);
                Values["ATR"].Add(_atr.ATRValue[0]);
                Values["MACD"].Add(_macd.MACDValues[0]);
                Values["Average"].Add(_macd.Average[0]);
            }
        }

        private class ListOutput : IScriptOutput
        {
            public List<string> Lines { get; } = new List<string>();

            /// <summary>
            /// Counts Clear calls, such as the ClearDebug StrategyX makes in Configure.
            /// </summary>
            public int Clears { get; private set; }

            public void Print(string message)
            {
                Lines.Add(message);
            }

            public void Clear()
            {
                Clears++;
            }
        }

        /// <summary>
        /// A pain limit whose OSValue and IsFalse are writable, so CalcStat can report the value it
        /// found and that the limit was breached.
        /// </summary>
        private class RiskLevel : IRiskLevel
        {
            public RiskLevel(AnalyticalFeature feature, double painValue)
            {
                Feature = feature;
                PainValue = painValue;
            }

            public AnalyticalFeature Feature { get; }

            /// <summary>
            /// The limit for Feature, for example −3 for the largest single trade loss.
            /// </summary>
            public double PainValue { get; }

            public double OSValue { get; set; }

            public bool IsFalse { get; set; }
        }
    }
}
