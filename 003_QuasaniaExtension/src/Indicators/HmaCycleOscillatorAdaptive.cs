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

namespace Quasania.Extension.Indicators
{
    /// <summary>
    /// Cycle oscillator of the dominant cycle. S = WMA(Input, PreSmooth); the dominant cycle D is
    /// the period P in [MinCycle, MaxCycle] (at most half the smoothed bars) with the smallest mean
    /// |S[i] - S[i + P]| over i &lt; P (first on ties). The phase over the last D bars is
    /// theta = atan2(sum S[i] * cos(2 pi i / D), -sum S[i] * sin(2 pi i / D)); CycleOsc = sin(theta),
    /// LeadSine = sin(theta + 45 deg), CycleWindowState = +1 where cos(theta) > cos(pi * f / 2)
    /// (the middle fraction f = EntryWindowFraction of the rising half-cycle), -1 where
    /// cos(theta) &lt; -cos(pi * f / 2) (of the falling one), else 0. NaN until 2 * MinCycle
    /// smoothed bars exist.
    /// </summary>
    public class HmaCycleOscillatorAdaptive : IndicatorExtension
    {
        private const string IndicatorName = "HMA Cycle Oscillator Adaptive";
        private const string IndicatorGuid = "6F0D2C84-3B1E-4A57-9C6D-82E4B1F07A39";
        private const string Parameters = "Parameters";

        private Series<double> _smooth;

        [QuasaniaProperty]
        [Display(Name = "Min Cycle", GroupName = Parameters, Order = 1)]
        public int MinCycle { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Max Cycle", GroupName = Parameters, Order = 2)]
        public int MaxCycle { get; set; }

        [QuasaniaProperty]
        [Display(Name = "PreSmooth WMA", GroupName = Parameters, Order = 3)]
        public int PreSmooth { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Entry Window Fraction", GroupName = Parameters, Order = 4)]
        public double EntryWindowFraction { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> CycleOsc { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> LeadSine { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> CycleWindowState { get; set; }

        public override void OnStateChanged()
        {
            if (State == State.SetDefaults)
            {
                Name = IndicatorName;
                Guid = new Guid(IndicatorGuid);
                MinCycle = 10;
                MaxCycle = 48;
                PreSmooth = 4;
                EntryWindowFraction = 0.5;
            }
            else if (State == State.DataLoaded)
            {
                CycleOsc = new Series<double> { Name = "CycleOsc" };
                AddSeries(CycleOsc);
                LeadSine = new Series<double> { Name = "LeadSine" };
                AddSeries(LeadSine);
                CycleWindowState = new Series<double> { Name = "CycleWindowState" };
                AddSeries(CycleWindowState);
                _smooth = new Series<double>();
                AddSeries(_smooth);

                if (Options.ShowPlots && Options.ShowPanes)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            PaneControl pane = AddPane();
            AddPanePlot(pane, new Plot(Colors.DodgerBlue, "CycleOsc", 2d, PlotLineType.Line, PlotChartType.Line) { DataSource = CycleOsc });
            AddPanePlot(pane, new Plot(Colors.OrangeRed, "LeadSine", 1d, PlotLineType.Line, PlotChartType.Line) { DataSource = LeadSine });
            AddPanePlot(pane, new Plot(Colors.Gray, "CycleWindowState", 1d, PlotLineType.Line, PlotChartType.Line) { DataSource = CycleWindowState });
        }

        public override void OnBarUpdate()
        {
            _smooth[0] = Custom.Indicators.Default.WMA.Calculate(Input, PreSmooth, CurrentBar + 1);

            int period = DominantCycle(_smooth, MinCycle, MaxCycle, CurrentBar + 2 - PreSmooth);
            if (period == 0)
            {
                return;
            }

            double re = 0;
            double im = 0;
            for (int i = 0; i < period; i++)
            {
                double angle = 2 * Math.PI * i / period;
                re += _smooth[i] * Math.Cos(angle);
                im += _smooth[i] * Math.Sin(angle);
            }

            // A flat stretch has no phase: the oscillator rests on the zero line outside any window.
            if (re == 0 && im == 0)
            {
                CycleOsc[0] = 0;
                LeadSine[0] = 0;
                CycleWindowState[0] = 0;
                return;
            }

            double theta = Math.Atan2(re, -im);
            double edge = Math.Cos(Math.PI * EntryWindowFraction / 2);
            CycleOsc[0] = Math.Sin(theta);
            LeadSine[0] = Math.Sin(theta + Math.PI / 4);
            CycleWindowState[0] = Math.Cos(theta) > edge ? 1 : Math.Cos(theta) < -edge ? -1 : 0;
        }

        /// <summary>
        /// The dominant cycle of a series of which the newest available values are complete: the
        /// period P in [minCycle, min(maxCycle, available / 2)] with the smallest mean
        /// |series[i] - series[i + P]| over i &lt; P, the first on ties; 0 while available &lt;
        /// 2 * minCycle. E.g. for 10, 12, 10, 8, 10, 12, 10, 8 and periods 3..4: 2 for P = 3, 0 for
        /// P = 4, so 4.
        /// </summary>
        public static int DominantCycle(ISeries<double> series, int minCycle, int maxCycle, int available)
        {
            int best = 0;
            double bestDifference = double.MaxValue;
            for (int period = Math.Max(1, minCycle); period <= Math.Min(maxCycle, available / 2); period++)
            {
                double difference = 0;
                for (int i = 0; i < period; i++)
                {
                    difference += Math.Abs(series[i] - series[i + period]);
                }

                difference /= period;
                if (difference < bestDifference)
                {
                    bestDifference = difference;
                    best = period;
                }
            }

            return best;
        }
    }
}
