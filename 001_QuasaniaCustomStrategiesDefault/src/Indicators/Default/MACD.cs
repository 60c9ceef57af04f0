/*
 * Computes MACD and its signal line bar by bar from the input. SetDefaults sets Fast, Slow and
 * Smooth to 12, 26 and 9. DataLoaded registers the two public series and two hidden ones, _fast
 * and _slow, which hold the fast and slow EMAs between bars; when plots and panes are shown, it
 * draws MACDValues and Average in one new pane. OnBarUpdate updates both EMAs, subtracts them and
 * smooths the difference, all through the static Smoothed helper. The Indicator and Strategy
 * helpers create instances and copy the three periods onto them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Xml.Serialization;
using Quasania.Chart.Classes;
using Quasania.Chart.Controls;
using Quasania.Chart.Enums;
using Quasania.Chart.Interfaces;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Quasania.Custom.Indicators.Default;

namespace Quasania.Custom.Indicators.Default
{
    /// <summary>
    /// Moving average convergence/divergence: MACDValues = EMA(Fast) - EMA(Slow) of the input, and
    /// Average, its signal line, is the EMA(Smooth) of MACDValues. Each EMA starts from its first
    /// value.
    /// </summary>
    [DrawableClass]
    public class MACD : Indicator
    {
        private const string IndicatorName = "MACD";
        private const string IndicatorGuid = "0E6B2A9D-4C1F-4B73-9D08-7A5E3C1B2F84";
        private const string Parameters = "Parameters";

        /// <summary>
        /// The fast and slow EMAs of the input, kept as series so each bar can read the previous
        /// value at index 1; they are not plotted.
        /// </summary>
        private Series<double> _fast;
        private Series<double> _slow;

        [QuasaniaProperty]
        [Display(Name = "Fast", GroupName = Parameters, Order = 1)]
        public int Fast { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Slow", GroupName = Parameters, Order = 2)]
        public int Slow { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Smooth", GroupName = Parameters, Order = 3)]
        public int Smooth { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> MACDValues { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> Average { get; set; }

        public override void OnStateChanged()
        {
            if (State == State.SetDefaults)
            {
                Name = IndicatorName;
                Guid = new Guid(IndicatorGuid);
                Fast = 12;
                Slow = 26;
                Smooth = 9;
            }
            else if (State == State.DataLoaded)
            {
                MACDValues = new Series<double> { Name = IndicatorName };
                AddSeries(MACDValues);
                Average = new Series<double> { Name = "Average" };
                AddSeries(Average);
                _fast = new Series<double>();
                AddSeries(_fast);
                _slow = new Series<double>();
                AddSeries(_slow);

                if (Options.ShowPlots && Options.ShowPanes)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            PaneControl pane = AddPane();
            AddPanePlot(pane, new Plot(Colors.DodgerBlue, IndicatorName, 2d, PlotLineType.Line, PlotChartType.Line) { DataSource = MACDValues });
            AddPanePlot(pane, new Plot(Colors.OrangeRed, "Average", 1d, PlotLineType.Line, PlotChartType.Line) { DataSource = Average });
        }

        public override void OnBarUpdate()
        {
            // Both EMAs start at the first input, so MACD starts at 0, and the signal line is
            // seeded with that same 0.
            if (CurrentBar == 0)
            {
                _fast[0] = Input[0];
                _slow[0] = Input[0];
                MACDValues[0] = 0;
                Average[0] = 0;
                return;
            }

            // The order matters here: MACDValues[0] needs both updated EMAs, and Average[0] then
            // needs MACDValues[0].
            _fast[0] = Smoothed(Input[0], _fast[1], Fast);
            _slow[0] = Smoothed(Input[0], _slow[1], Slow);
            MACDValues[0] = _fast[0] - _slow[0];
            Average[0] = Smoothed(MACDValues[0], Average[1], Smooth);
        }

        /// <summary>
        /// Uses the same step as the EMA indicator, with k = 2 / (period + 1). With period 9, k =
        /// 0.2, so a value of 1.5 after 1.0 gives 0.2 * 1.5 + 0.8 * 1.0 = 1.1.
        /// </summary>
        private static double Smoothed(double value, double previous, int period)
        {
            double k = 2d / (period + 1);
            return k * value + (1 - k) * previous;
        }
    }
}

namespace Quasania.Custom.Indicators
{
    public partial class Indicator
    {
        public MACD MACD(ISeries<double> Input, int Fast, int Slow, int Smooth, ScriptOptions Options = null)
        {
            // The callback copies Fast, Slow and Smooth onto the new instance.
            return AddIndicator(new MACD(), Input, Options, indicator =>
            {
                indicator.Fast = Fast;
                indicator.Slow = Slow;
                indicator.Smooth = Smooth;
            });
        }

        public MACD MACD(int Fast, int Slow, int Smooth, ScriptOptions Options = null)
        {
            return MACD(Input, Fast, Slow, Smooth, Options);
        }
    }
}

namespace Quasania.Custom.Strategies
{
    public partial class Strategy
    {
        public MACD MACD(ISeries<double> Input, int Fast, int Slow, int Smooth, ScriptOptions Options = null)
        {
            // Passes this strategy's data context to the shared _indicator object, then delegates
            // to it.
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.MACD(Input, Fast, Slow, Smooth, Options);
        }

        public MACD MACD(int Fast, int Slow, int Smooth, ScriptOptions Options = null)
        {
            // The overload without an input forwards the strategy's own Input.
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.MACD(Input, Fast, Slow, Smooth, Options);
        }
    }
}
