/*
 * Computes a simple moving average on each bar into an output series that other indicators and
 * strategies can read. Defaults are set in the SetDefaults state, while the series and its
 * optional plot are made only once data has loaded, so bar updates depend on that state having run
 * first. The Indicator and Strategy wrappers below create an instance through AddIndicator with
 * the given Period.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Xml.Serialization;
using Quasania.Chart.Classes;
using Quasania.Chart.Enums;
using Quasania.Chart.Interfaces;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Quasania.Custom.Indicators.Default;

namespace Quasania.Custom.Indicators.Default
{
    /// <summary>
    /// Simple moving average: the mean of the last Period input values (of all values so far while
    /// there are fewer).
    /// </summary>
    [DrawableClass]
    public class SMA : Indicator
    {
        private const string IndicatorName = "SMA";
        private const string IndicatorGuid = "8A4F2D17-6B3C-4F0E-A1D9-5C7B3E2F9A60";
        private const string Parameters = "Parameters";

        [QuasaniaProperty]
        [Display(Name = "Period", GroupName = Parameters, Order = 1)]
        public int Period { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> MA { get; set; }

        public override void OnStateChanged()
        {
            if (State == State.SetDefaults)
            {
                Name = IndicatorName;
                Guid = new Guid(IndicatorGuid);
                Period = 14;
            }
            else if (State == State.DataLoaded)
            {
                MA = new Series<double> { Name = IndicatorName };
                // OnBarUpdate writes MA[0] on every bar, so the series has to exist from this
                // point on.
                AddSeries(MA);

                // The plot is optional; the average is computed whether or not it is drawn.
                if (Options.ShowPlots)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            Plot plot = new Plot(Colors.Goldenrod, IndicatorName, 2d, PlotLineType.Line, PlotChartType.Line) { DataSource = MA };
            AddPanePlot(plot);
        }

        public override void OnBarUpdate()
        {
            // While fewer than Period bars exist, the window is the bars seen so far: with Period
            // 3 on the second bar (CurrentBar 1) and inputs 10 then 20, count is 2 and the result
            // is (20 + 10) / 2 = 15. Period 0 gives count 0 and 0/0, which is NaN.
            int count = Math.Min(Period, CurrentBar + 1);
            double sum = 0;
            for (int barsAgo = 0; barsAgo < count; barsAgo++)
            {
                // Input[0] is the current bar and barsAgo counts back, so the whole window is
                // summed again on each bar.
                sum += Input[barsAgo];
            }

            MA[0] = sum / count;
        }
    }
}

namespace Quasania.Custom.Indicators
{
    public partial class Indicator
    {
        public SMA SMA(ISeries<double> Input, int Period, ScriptOptions Options = null)
        {
            return AddIndicator(new SMA(), Input, Options, indicator =>
            {
                indicator.Period = Period;
            });
        }

        public SMA SMA(int Period, ScriptOptions Options = null)
        {
            // Uses this indicator's own Input as the source series.
            return SMA(Input, Period, Options);
        }
    }
}

namespace Quasania.Custom.Strategies
{
    public partial class Strategy
    {
        public SMA SMA(ISeries<double> Input, int Period, ScriptOptions Options = null)
        {
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.SMA(Input, Period, Options);
        }

        public SMA SMA(int Period, ScriptOptions Options = null)
        {
            _indicator.SetDataCalcContext(GetDataCalcContext());
            // Input here is the strategy's own series, not the helper indicator's.
            return _indicator.SMA(Input, Period, Options);
        }
    }
}
