/*
 * Computes the Hull moving average of its input, using the static WMA.Calculate for all three
 * weighted averages and passing the number of bars available so far. DataLoaded registers the
 * output HMAValue and a helper series, _raw, which holds the difference line so that the final
 * average can read its past values. On each bar, OnBarUpdate writes _raw before HMAValue, because
 * HMAValue averages _raw including its current value. The helpers below create and configure
 * instances.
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
    /// Hull moving average: the WMA over floor(sqrt(Period)) bars of 2 * WMA(Period / 2) - WMA(Period).
    /// </summary>
    [DrawableClass]
    public class HMA : Indicator
    {
        private const string IndicatorName = "HMA";
        private const string IndicatorGuid = "C3B8E1F4-7A2D-4D96-B05E-9E1A4C8D2F73";
        private const string Parameters = "Parameters";

        /// <summary>
        /// Registered with AddSeries so its values are kept per bar, but it is never plotted.
        /// </summary>
        private Series<double> _raw;

        [QuasaniaProperty]
        [Display(Name = "Period", GroupName = Parameters, Order = 1)]
        public int Period { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> HMAValue { get; set; }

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
                HMAValue = new Series<double> { Name = IndicatorName };
                AddSeries(HMAValue);
                _raw = new Series<double>();
                AddSeries(_raw);

                if (Options.ShowPlots)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            Plot plot = new Plot(Colors.Teal, IndicatorName, 2d, PlotLineType.Line, PlotChartType.Line) { DataSource = HMAValue };
            AddPanePlot(plot);
        }

        public override void OnBarUpdate()
        {
            int available = CurrentBar + 1;
            // Max(1, ...) keeps both lengths at least 1 for small periods. For example, Period 14
            // gives half = 7 and root = 3 (sqrt 14 ≈ 3.74, truncated), and Period 1 gives 1 and 1.
            int half = Math.Max(1, Period / 2);
            int root = Math.Max(1, (int)Math.Sqrt(Period));

            // This must run before the next line, which reads _raw[0]. The bar count passed in is
            // CurrentBar + 1, so on bar 4 it is 5.
            _raw[0] = 2 * Default.WMA.Calculate(Input, half, available) - Default.WMA.Calculate(Input, Period, available);
            HMAValue[0] = Default.WMA.Calculate(_raw, root, available);
        }
    }
}

namespace Quasania.Custom.Indicators
{
    public partial class Indicator
    {
        public HMA HMA(ISeries<double> Input, int Period, ScriptOptions Options = null)
        {
            // The callback sets Period on the new instance.
            return AddIndicator(new HMA(), Input, Options, indicator =>
            {
                indicator.Period = Period;
            });
        }

        public HMA HMA(int Period, ScriptOptions Options = null)
        {
            return HMA(Input, Period, Options);
        }
    }
}

namespace Quasania.Custom.Strategies
{
    public partial class Strategy
    {
        public HMA HMA(ISeries<double> Input, int Period, ScriptOptions Options = null)
        {
            // Passes this strategy's data context to the shared _indicator object, then delegates
            // to it.
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.HMA(Input, Period, Options);
        }

        public HMA HMA(int Period, ScriptOptions Options = null)
        {
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.HMA(Input, Period, Options);
        }
    }
}
