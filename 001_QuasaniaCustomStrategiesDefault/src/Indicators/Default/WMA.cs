/*
 * Computes a linearly weighted moving average on each bar into an output series, optionally drawn
 * on the chart. Defaults are set in SetDefaults, and the series and its plot are made once data
 * has loaded. The arithmetic is in the static Calculate, which OnBarUpdate feeds the input, the
 * period and the number of bars seen so far, so any series can be averaged the same way. The
 * Indicator and Strategy wrappers create instances with a given Period.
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
    /// Weighted moving average: the last Period input values weighted Period, Period - 1, ..., 1
    /// from the newest (over all values so far while there are fewer).
    /// </summary>
    [DrawableClass]
    public class WMA : Indicator
    {
        private const string IndicatorName = "WMA";
        private const string IndicatorGuid = "5D9C0B3A-2E7F-4A81-8C64-0F3B7A1E6D25";
        private const string Parameters = "Parameters";

        [QuasaniaProperty]
        [Display(Name = "Period", GroupName = Parameters, Order = 1)]
        public int Period { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> WMAValue { get; set; }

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
                WMAValue = new Series<double> { Name = IndicatorName };
                AddSeries(WMAValue);

                if (Options.ShowPlots)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            Plot plot = new Plot(Colors.MediumPurple, IndicatorName, 2d, PlotLineType.Line, PlotChartType.Line) { DataSource = WMAValue };
            AddPanePlot(plot);
        }

        public override void OnBarUpdate()
        {
            // CurrentBar + 1 is the number of bars available, so early bars use only those; on the
            // first bar (CurrentBar 0) the result is Input[0] itself.
            WMAValue[0] = Calculate(Input, Period, CurrentBar + 1);
        }

        /// <summary>
        /// The weighted average of the newest min(period, available) values of a series; e.g. for
        /// 1, 2, 3 (3 newest) and period 3: (3*3 + 2*2 + 1*1) / 6 = 14 / 6.
        /// </summary>
        public static double Calculate(ISeries<double> series, int period, int available)
        {
            // When period or available is 0, the loop does not run, weights stays 0 and the result
            // is 0/0, which is NaN.
            int count = Math.Min(period, available);
            double weighted = 0;
            double weights = 0;
            for (int barsAgo = 0; barsAgo < count; barsAgo++)
            {
                // Weights follow count, not period, so with fewer bars than the period the newest
                // value still gets the top weight and the oldest gets 1; weights ends as count *
                // (count + 1) / 2, e.g. 10 for count 4.
                int weight = count - barsAgo;
                // series[barsAgo] indexes back from the newest value, so the series must hold at
                // least count values.
                weighted += weight * series[barsAgo];
                weights += weight;
            }

            return weighted / weights;
        }
    }
}

namespace Quasania.Custom.Indicators
{
    public partial class Indicator
    {
        public WMA WMA(ISeries<double> Input, int Period, ScriptOptions Options = null)
        {
            return AddIndicator(new WMA(), Input, Options, indicator =>
            {
                indicator.Period = Period;
            });
        }

        public WMA WMA(int Period, ScriptOptions Options = null)
        {
            return WMA(Input, Period, Options);
        }
    }
}

namespace Quasania.Custom.Strategies
{
    public partial class Strategy
    {
        public WMA WMA(ISeries<double> Input, int Period, ScriptOptions Options = null)
        {
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.WMA(Input, Period, Options);
        }

        public WMA WMA(int Period, ScriptOptions Options = null)
        {
            _indicator.SetDataCalcContext(GetDataCalcContext());
            // Input here is the strategy's own series, not the helper indicator's.
            return _indicator.WMA(Input, Period, Options);
        }
    }
}
