/*
 * Computes Wilder's directional movement lines bar by bar and exposes them as three series for
 * charts and strategies. The platform calls OnStateChanged first with SetDefaults, which fills in
 * Name, Guid, Period and View. It then calls it with DataLoaded, which creates and registers the
 * ADX, +DI and -DI series and, when plots and panes are shown, draws them in one new pane.
 * OnBarUpdate then runs once per bar and carries three Wilder sums across calls in private fields,
 * so it relies on bars arriving in order from bar 0. The Indicator and Strategy helpers below
 * create an instance through AddIndicator and copy the parameters onto it.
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
    /// Average directional index (Wilder). +DM and -DM are the parts of the bar's move up and down
    /// beyond the previous bar (only the larger one counts), TR the true range; each is summed with
    /// Wilder's smoothing (a plain sum over the first Period bars, then sum - sum / Period + value).
    /// +DI = 100 * +DM / TR, -DI = 100 * -DM / TR, DX = 100 * |+DI - -DI| / (+DI + -DI), and ADX is the
    /// running mean of DX over the first Period bars, then ((Period - 1) * ADX + DX) / Period.
    /// </summary>
    [DrawableClass]
    public class ADXSuit : Indicator
    {
        /// <summary>
        /// What is drawn: ADX with the +DI and -DI lines, or the ADX line alone.
        /// </summary>
        public enum MyView
        {
            ADX,
            Line
        }

        private const string IndicatorName = "ADX";
        private const string IndicatorGuid = "7B3D5E1A-0C9F-4E28-B4A6-2F8D1C6E9A57";
        private const string Parameters = "Parameters";

        /// <summary>
        /// Wilder sums of true range, +DM and -DM. They start at 0 and are never reset in the shown
        /// code, so they assume a single in-order pass over the bars starting at bar 0.
        /// </summary>
        private double _sumTrueRange;
        private double _sumPlusMove;
        private double _sumMinusMove;

        [QuasaniaProperty]
        [Display(Name = "Period", GroupName = Parameters, Order = 1)]
        public int Period { get; set; }

        [QuasaniaProperty]
        [Display(Name = "View", GroupName = Parameters, Order = 2)]
        public MyView View { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ADX { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> DIPlus { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> DIMinus { get; set; }

        public override void OnStateChanged()
        {
            if (State == State.SetDefaults)
            {
                Name = IndicatorName;
                Guid = new Guid(IndicatorGuid);
                Period = 14;
                View = MyView.ADX;
            }
            else if (State == State.DataLoaded)
            {
                ADX = new Series<double> { Name = IndicatorName };
                AddSeries(ADX);
                DIPlus = new Series<double> { Name = "+DI" };
                AddSeries(DIPlus);
                DIMinus = new Series<double> { Name = "-DI" };
                AddSeries(DIMinus);

                // Nothing is drawn unless both ShowPlots and ShowPanes are set, because the plots
                // go into a pane of their own; the series are still computed either way.
                if (Options.ShowPlots && Options.ShowPanes)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            PaneControl pane = AddPane();
            AddPanePlot(pane, new Plot(Colors.Gold, IndicatorName, 2d, PlotLineType.Line, PlotChartType.Line) { DataSource = ADX });
            // The ADX line is always drawn; View.Line leaves out the two DI lines, but they are
            // still computed and readable from DIPlus and DIMinus.
            if (View == MyView.ADX)
            {
                AddPanePlot(pane, new Plot(Colors.LimeGreen, "+DI", 1d, PlotLineType.Line, PlotChartType.Line) { DataSource = DIPlus });
                AddPanePlot(pane, new Plot(Colors.Red, "-DI", 1d, PlotLineType.Line, PlotChartType.Line) { DataSource = DIMinus });
            }
        }

        public override void OnBarUpdate()
        {
            // Bar 0 has no previous close, high or low, so its true range is just the bar's range
            // and both moves stay 0.
            double trueRange = High[0] - Low[0];
            double plusMove = 0;
            double minusMove = 0;

            if (CurrentBar > 0)
            {
                trueRange = Math.Max(trueRange, Math.Max(Math.Abs(High[0] - Close[1]), Math.Abs(Low[0] - Close[1])));
                double up = High[0] - High[1];
                double down = Low[1] - Low[0];
                // Only the larger of the two moves counts, and only if it is positive; on a tie
                // both are 0. Example: highs 10 -> 12 and lows 8 -> 7 give up = 2 and down = 1, so
                // +DM = 2 and -DM = 0.
                plusMove = up > down && up > 0 ? up : 0;
                minusMove = down > up && down > 0 ? down : 0;
            }

            // Bars 0 to Period - 1 build plain sums, with bar 0 adding its range and zero moves.
            // From bar Period on, each sum drops 1/Period of itself and adds the new value; with
            // Period 14 and a sum of 28, the new sum is 28 - 2 + TR.
            if (CurrentBar < Period)
            {
                _sumTrueRange += trueRange;
                _sumPlusMove += plusMove;
                _sumMinusMove += minusMove;
            }
            else
            {
                _sumTrueRange = _sumTrueRange - _sumTrueRange / Period + trueRange;
                _sumPlusMove = _sumPlusMove - _sumPlusMove / Period + plusMove;
                _sumMinusMove = _sumMinusMove - _sumMinusMove / Period + minusMove;
            }

            // When the true-range sum is 0, as in a run of bars with equal high, low and close, DI
            // and DX read 0 instead of dividing by zero.
            double diPlus = _sumTrueRange == 0 ? 0 : 100 * _sumPlusMove / _sumTrueRange;
            double diMinus = _sumTrueRange == 0 ? 0 : 100 * _sumMinusMove / _sumTrueRange;
            // Example: +DI 30 and -DI 10 give DX = 100 * 20 / 40 = 50.
            double dx = diPlus + diMinus == 0 ? 0 : 100 * Math.Abs(diPlus - diMinus) / (diPlus + diMinus);

            DIPlus[0] = diPlus;
            DIMinus[0] = diMinus;

            // Bar 0 seeds ADX with its own DX, since there is no ADX[1] to average with.
            if (CurrentBar == 0)
            {
                ADX[0] = dx;
                return;
            }

            // The divisor grows 2, 3, ... up to Period, which makes the first Period values a
            // running mean; bar 1 gives (ADX[0] + dx) / 2. Later values use Wilder's smoothing:
            // with Period 14 on bar 20, ADX = (13 * ADX[1] + dx) / 14.
            int divisor = Math.Min(CurrentBar + 1, Period);
            ADX[0] = ((divisor - 1) * ADX[1] + dx) / divisor;
        }
    }
}

namespace Quasania.Custom.Indicators
{
    public partial class Indicator
    {
        public ADXSuit ADXSuit(ISeries<double> Input, int Period, ADXSuit.MyView View, ScriptOptions Options = null)
        {
            // AddIndicator builds the instance on the given input, and the callback copies Period
            // and View onto it.
            return AddIndicator(new ADXSuit(), Input, Options, indicator =>
            {
                indicator.Period = Period;
                indicator.View = View;
            });
        }

        public ADXSuit ADXSuit(int Period, ADXSuit.MyView View, ScriptOptions Options = null)
        {
            return ADXSuit(Input, Period, View, Options);
        }
    }
}

namespace Quasania.Custom.Strategies
{
    public partial class Strategy
    {
        public ADXSuit ADXSuit(ISeries<double> Input, int Period, ADXSuit.MyView View, ScriptOptions Options = null)
        {
            // Hands this strategy's data context to the shared _indicator object before delegating
            // to its helper of the same name.
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.ADXSuit(Input, Period, View, Options);
        }

        public ADXSuit ADXSuit(int Period, ADXSuit.MyView View, ScriptOptions Options = null)
        {
            _indicator.SetDataCalcContext(GetDataCalcContext());
            // The overload without an input forwards the strategy's own Input.
            return _indicator.ADXSuit(Input, Period, View, Options);
        }
    }
}
