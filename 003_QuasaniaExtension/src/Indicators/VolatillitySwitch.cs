/*
 * Computes a volatility switch bar by bar on the chart input. SetDefaults sets the name, GUID and
 * a LookBack of 21. DataLoaded creates the output series and two internal series, adds them, and
 * adds a pane plotting VSwitch when both plots and panes are shown. OnBarUpdate then fills three
 * series in turn: the change, its volatility and the switch. Each step returns early until the one
 * before it has enough history.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Xml.Serialization;
using Quasania.Chart.Classes;
using Quasania.Chart.Controls;
using Quasania.Chart.Enums;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;

namespace Quasania.Extension.Indicators
{
    /// <summary>
    /// Volatility switch: the relative change (Input - Input[1]) / ((Input + Input[1]) / 2), its
    /// historical volatility HV = the population standard deviation of the last LookBack changes,
    /// and VSwitch = the share of the last LookBack HV values (this one included) that are at or
    /// below this HV: near 1 volatility is high (a mean-reverting market), near 0 it is low (a
    /// trending one). NaN until 2 * LookBack bars exist.
    /// </summary>
    public class VolatillitySwitch : IndicatorExtension
    {
        private const string IndicatorName = "Volatility Switch";
        private const string IndicatorGuid = "D84B6F20-9A3E-4C71-B5D2-1E6F08C3A947";
        private const string Parameters = "Parameters";

        /// <summary>
        /// Kept as series, not locals, so that past changes and volatilities can be read back by
        /// index i bars ago.
        /// </summary>
        private Series<double> _change;
        private Series<double> _volatility;

        [QuasaniaProperty]
        [Display(Name = "Look Back", GroupName = Parameters, Order = 1)]
        public int LookBack { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> VSwitch { get; set; }

        public override void OnStateChanged()
        {
            if (State == State.SetDefaults)
            {
                Name = IndicatorName;
                Guid = new Guid(IndicatorGuid);
                LookBack = 21;
            }
            else if (State == State.DataLoaded)
            {
                VSwitch = new Series<double> { Name = "VSwitch" };
                AddSeries(VSwitch);
                _change = new Series<double>();
                AddSeries(_change);
                _volatility = new Series<double>();
                AddSeries(_volatility);

                // The plot is made only after VSwitch exists, because the plot's DataSource is
                // bound to it.
                if (Options.ShowPlots && Options.ShowPanes)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            PaneControl pane = AddPane();
            AddPanePlot(pane, new Plot(Colors.MediumPurple, IndicatorName, 2d, PlotLineType.Line, PlotChartType.Line) { DataSource = VSwitch });
        }

        public override void OnBarUpdate()
        {
            // Bar 0 has no Input[1] to compare with.
            if (CurrentBar == 0)
            {
                return;
            }

            // Example: an input of 100 followed by 110 gives 10 / 105, about 0.095.
            _change[0] = (Input[0] - Input[1]) / ((Input[0] + Input[1]) / 2);
            // _change is first set on bar 1, so by bar LookBack its last LookBack values are all
            // filled.
            if (CurrentBar < LookBack)
            {
                return;
            }

            double mean = 0;
            for (int i = 0; i < LookBack; i++)
            {
                mean += _change[i];
            }

            mean /= LookBack;
            double variance = 0;
            for (int i = 0; i < LookBack; i++)
            {
                variance += (_change[i] - mean) * (_change[i] - mean);
            }

            // Population deviation: the sum is divided by LookBack, not LookBack - 1.
            _volatility[0] = Math.Sqrt(variance / LookBack);
            // _volatility starts at bar LookBack, so its last LookBack values exist from bar 2 *
            // LookBack - 1. With a LookBack of 21, that is bar 41.
            if (CurrentBar < 2 * LookBack - 1)
            {
                return;
            }

            int atOrBelow = 0;
            for (int i = 0; i < LookBack; i++)
            {
                // At i = 0 this value is compared with itself, so the count is at least 1 and
                // VSwitch lies between 1 / LookBack and 1.
                if (_volatility[i] <= _volatility[0])
                {
                    atOrBelow++;
                }
            }

            VSwitch[0] = (double)atOrBelow / LookBack;
        }
    }
}
