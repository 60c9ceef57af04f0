/*
 * Computes an exponential moving average of its input series, one value per bar. SetDefaults sets
 * Period to 14. DataLoaded creates MA and, when plots are shown, adds it through AddPanePlot
 * without a pane of its own. OnBarUpdate needs only Input[0] and MA[1], so it keeps no other
 * state. The helpers below create an EMA on a chosen input or on the caller's Input.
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
    /// Exponential moving average: MA = k * input + (1 - k) * previous MA with k = 2 / (Period + 1),
    /// starting from the first input value.
    /// </summary>
    [DrawableClass]
    public class EMA : Indicator
    {
        private const string IndicatorName = "EMA";
        private const string IndicatorGuid = "2C1E6C9B-3F0A-4E55-9B8F-1A7E0D6C5B41";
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
                AddSeries(MA);

                if (Options.ShowPlots)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            Plot plot = new Plot(Colors.DodgerBlue, IndicatorName, 2d, PlotLineType.Line, PlotChartType.Line) { DataSource = MA };
            AddPanePlot(plot);
        }

        public override void OnBarUpdate()
        {
            // Bar 0 has no previous MA, so the series starts at the first input rather than at 0.
            if (CurrentBar == 0)
            {
                MA[0] = Input[0];
                return;
            }

            // Example with Period 14: k = 2 / 15 ≈ 0.133, so an input of 110 after an MA of 100
            // gives about 101.33. Period 1 gives k = 1, which makes MA equal to the input.
            double k = 2d / (Period + 1);
            MA[0] = k * Input[0] + (1 - k) * MA[1];
        }
    }
}

namespace Quasania.Custom.Indicators
{
    public partial class Indicator
    {
        public EMA EMA(ISeries<double> Input, int Period, ScriptOptions Options = null)
        {
            // The callback sets Period on the new instance.
            return AddIndicator(new EMA(), Input, Options, indicator =>
            {
                indicator.Period = Period;
            });
        }

        public EMA EMA(int Period, ScriptOptions Options = null)
        {
            return EMA(Input, Period, Options);
        }
    }
}

namespace Quasania.Custom.Strategies
{
    public partial class Strategy
    {
        public EMA EMA(ISeries<double> Input, int Period, ScriptOptions Options = null)
        {
            // Passes this strategy's data context to the shared _indicator object, then delegates
            // to it.
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.EMA(Input, Period, Options);
        }

        public EMA EMA(int Period, ScriptOptions Options = null)
        {
            // The overload without an input forwards the strategy's own Input.
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.EMA(Input, Period, Options);
        }
    }
}
