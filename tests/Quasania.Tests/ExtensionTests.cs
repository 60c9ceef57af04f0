using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Extension.Indicators;
using Quasania.Extension.Strategies;

namespace Quasania.Tests
{
    /// <summary>
    /// The extension indicators, made through StrategyExtension's wrappers in a backtest. The six
    /// extension strategies and FvgBoxes need WPF types on their paths and have no test here.
    /// </summary>
    public class ExtensionTests
    {
        private static readonly DateTime Start = new DateTime(2024, 1, 1);
        private static readonly double HalfRoot2 = Math.Sqrt(2) / 2;

        [Fact]
        public async Task HmaCyclePair_FollowsTheDominantCycleOfTheCloses()
        {
            // Closes 10, 12, 10, 8 three times; MinCycle 3, MaxCycle 6, PreSmooth 1 (S = close).
            ProbeStrategy strategy = await Run(new double[] { 10, 12, 10, 8, 10, 12, 10, 8, 10, 12, 10, 8 });

            // D needs 2 * MinCycle bars: 3 on bars 5 and 6 (no longer period fits yet); from bar 7
            // the mean |S[i] - S[i + P]| is 2 for P = 3 and 0 for P = 4, so D = 4.
            Assert.All(strategy.Values["CycleOsc"].Take(5), value => Assert.True(double.IsNaN(value)));
            // With D = 4 the phase is atan2(S[0] - S[2], S[3] - S[1]): bar 7 (8, 10, 12, 10) is the
            // trough at -90 deg, bar 8 the rise through 0, bar 9 the peak, bar 10 the fall at 180.
            AssertClose(new double[] { -1, 0, 1, 0, -1 }, strategy.Values["CycleOsc"].Skip(7));
            AssertClose(new[] { -HalfRoot2, HalfRoot2, HalfRoot2, -HalfRoot2, -HalfRoot2 }, strategy.Values["LeadSine"].Skip(7));
            // Fraction 0.5: green while cos(theta) > cos(45 deg), red while below its negative.
            AssertClose(new double[] { 0, 1, 0, -1, 0 }, strategy.Values["CycleWindowState"].Skip(7));

            // k = 1: L = 3 on bars 5-6 (raw = 2 * close - WMA3, HMA over 1 raw value), then L = 4:
            // raw7 = 2 * 26/3 - 9.6 = 116/15, raw8 = 2 * 28/3 - 9.6 = 136/15, HMA = WMA2 of raw.
            List<double> hma = strategy.Values["AdaptiveHMA"];
            Assert.All(hma.Take(5), value => Assert.True(double.IsNaN(value)));
            AssertClose(new[] { 40 / 3d, 28 / 3d, (2 * 116 / 15d + 28 / 3d) / 3, (2 * 136 / 15d + 116 / 15d) / 3 }, hma.Skip(5).Take(4));
        }

        [Fact]
        public async Task Qqe_TrailingLevelFollowsSmoothedRsiAndFlipsWhenCrossed()
        {
            // RSI(2), EMA(3) of it, ATR period 3, multiplier 1 over closes 10, 11, 13, 12, 15.
            ProbeStrategy strategy = await Run(new double[] { 10, 11, 13, 12, 15 });

            // RSI: 50, 100, 100, 60 (up 0.75, down 0.5), 1500/17 (up 1.875, down 0.25).
            double rsiMa4 = (1500 / 17d + 73.75) / 2;
            AssertClose(new[] { 50, 75, 87.5, 73.75, rsiMa4 }, strategy.Values["RsiMa"]);
            // |change| 25, 12.5, 13.75 -> EMA 12.5, 12.5, 13.125 -> Dar 6.25, 9.375, 11.25.
            // Up from 50: 75 - 6.25, 87.5 - 9.375; below 78.125 on bar 3: 73.75 + 11.25 = 85;
            // bar 4 stays below and 85 is lower than rsiMa4 + Dar, so 85 holds.
            AssertClose(new[] { 50, 68.75, 78.125, 85, 85 }, strategy.Values["TrailingLevel"]);
        }

        [Fact]
        public async Task VolatilitySwitch_RanksTheVolatilityOfRelativeChanges()
        {
            // Closes 1, 3, 3, 1, 3, 3: relative changes 1, 0, -1, 1, 0; the population standard
            // deviation of two changes is half their distance: 0.5, 0.5, 1, 0.5 from bar 2.
            ProbeStrategy strategy = await Run(new double[] { 1, 3, 3, 1, 3, 3 });

            // LookBack 2, the share of this and the previous volatility at or below this one: bar 3
            // (0.5; 0.5) 1, bar 4 (1; 0.5) 1, bar 5 (0.5; 1) 0.5.
            List<double> vSwitch = strategy.Values["VSwitch"];
            Assert.All(vSwitch.Take(3), value => Assert.True(double.IsNaN(value)));
            AssertClose(new[] { 1, 1, 0.5 }, vSwitch.Skip(3));
        }

        private static void AssertClose(IEnumerable<double> expected, IEnumerable<double> actual)
        {
            Assert.Equal(expected.Count(), actual.Count());
            foreach ((double e, double a) in expected.Zip(actual))
            {
                Assert.Equal(e, a, 10);
            }
        }

        private static async Task<ProbeStrategy> Run(double[] closes)
        {
            List<ICandle> bars = closes.Select((c, i) => (ICandle)new Candle(Start.AddHours(i), c, c, c, c, 1)).ToList();
            ProbeStrategy strategy = new ProbeStrategy();
            StrategyRunner runner = new StrategyRunner(p => Task.FromResult<IEnumerable<ICandle>>(bars), new NoOutput());
            await runner.RunAsync(strategy, new DataSeriesParams { DataSeriesType = DataSeriesType.Hour, DataSeriesValue = 1 });
            return strategy;
        }

        private class ProbeStrategy : StrategyExtension
        {
            private HmaCycleOscillatorAdaptive _oscillator;
            private HmaCycleAdaptiveOnPrice _hma;
            private QQE _qqe;
            private VolatillitySwitch _volatilitySwitch;

            public Dictionary<string, List<double>> Values { get; } = new[] { "CycleOsc", "LeadSine", "CycleWindowState", "AdaptiveHMA", "RsiMa", "TrailingLevel", "VSwitch" }
                .ToDictionary(name => name, name => new List<double>());

            public override void OnStateChanged()
            {
                if (State == State.DataLoaded)
                {
                    ScriptOptions hidden = new ScriptOptions { ShowPlots = false, ShowPanes = false };
                    _oscillator = HmaCycleOscillatorAdaptive(Input, 3, 6, 1, 0.5, hidden);
                    _hma = HmaCycleAdaptiveOnPrice(3, 6, 1, 1, hidden);
                    _qqe = QQE(2, 3, Quasania.Extension.Indicators.QQE.RSIAveraginMethod.EMA, 3, 1, hidden);
                    _volatilitySwitch = VolatillitySwitch(2, hidden);
                }
            }

            public override void OnBarUpdate()
            {
                Values["CycleOsc"].Add(_oscillator.CycleOsc[0]);
                Values["LeadSine"].Add(_oscillator.LeadSine[0]);
                Values["CycleWindowState"].Add(_oscillator.CycleWindowState[0]);
                Values["AdaptiveHMA"].Add(_hma.AdaptiveHMA[0]);
                Values["RsiMa"].Add(_qqe.RsiMa[0]);
                Values["TrailingLevel"].Add(_qqe.TrailingLevel[0]);
                Values["VSwitch"].Add(_volatilitySwitch.VSwitch[0]);
            }
        }

        private class NoOutput : IScriptOutput
        {
            public void Print(string message)
            {
            }

            public void Clear()
            {
            }
        }
    }
}
