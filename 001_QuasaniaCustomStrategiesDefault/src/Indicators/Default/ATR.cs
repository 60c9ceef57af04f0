/*
 * Computes the average true range bar by bar into one series. SetDefaults names the indicator and
 * sets Period to 14. DataLoaded creates and registers ATRValue and, when plots and panes are
 * shown, draws it in its own pane. OnBarUpdate keeps no fields of its own: each value comes from
 * the current bar, the previous close and ATRValue[1]. The Indicator and Strategy helpers create
 * and configure instances through AddIndicator.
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
    /// Average true range. The true range is the largest of high - low, |high - previous close| and
    /// |low - previous close| (high - low on the first bar); the ATR is their running mean over the
    /// first Period bars, then Wilder's average: ((Period - 1) * previous ATR + TR) / Period.
    /// </summary>
    [DrawableClass]
    public class ATR : Indicator
    {
        private const string IndicatorName = "ATR";
        private const string IndicatorGuid = "F1A7D3C2-9B4E-4C08-A6E5-3D2B8F0C7E19";
        private const string Parameters = "Parameters";

        [QuasaniaProperty]
        [Display(Name = "Period", GroupName = Parameters, Order = 1)]
        public int Period { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> ATRValue { get; set; }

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
                ATRValue = new Series<double> { Name = IndicatorName };
                AddSeries(ATRValue);

                if (Options.ShowPlots && Options.ShowPanes)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            Plot plot = new Plot(Colors.DarkCyan, IndicatorName, 2d, PlotLineType.Line, PlotChartType.Line) { DataSource = ATRValue };
            AddPanePlot(AddPane(), plot);
        }

        public override void OnBarUpdate()
        {
            double range = High[0] - Low[0];
            // Bar 0 has no previous close, so its ATR is just its range, and that value seeds the
            // average.
            if (CurrentBar == 0)
            {
                ATRValue[0] = range;
                return;
            }

            double trueRange = Math.Max(range, Math.Max(Math.Abs(High[0] - Close[1]), Math.Abs(Low[0] - Close[1])));
            // Min makes the early values a running mean. On bar 2 the divisor is 3, so ATR = (2 *
            // ATR[1] + TR) / 3, which is the mean of the first three ranges. From bar Period - 1
            // on, the divisor stays at Period; for example, with Period 14, ATR[1] 2.0 and TR 3.4,
            // ATR = (13 * 2.0 + 3.4) / 14 = 2.1.
            int divisor = Math.Min(CurrentBar + 1, Period);
            ATRValue[0] = ((divisor - 1) * ATRValue[1] + trueRange) / divisor;
        }
    }
}

namespace Quasania.Custom.Indicators
{
    public partial class Indicator
    {
        public ATR ATR(ISeries<double> Input, int Period, ScriptOptions Options = null)
        {
            // The configuration callback sets Period on the new instance before it is used.
            return AddIndicator(new ATR(), Input, Options, indicator =>
            {
                indicator.Period = Period;
            });
        }

        public ATR ATR(int Period, ScriptOptions Options = null)
        {
            return ATR(Input, Period, Options);
        }
    }
}

namespace Quasania.Custom.Strategies
{
    public partial class Strategy
    {
        public ATR ATR(ISeries<double> Input, int Period, ScriptOptions Options = null)
        {
            // Passes this strategy's data context to the shared _indicator object, then delegates
            // to it.
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.ATR(Input, Period, Options);
        }

        public ATR ATR(int Period, ScriptOptions Options = null)
        {
            // The overload without an input forwards the strategy's own Input.
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.ATR(Input, Period, Options);
        }
    }
}
