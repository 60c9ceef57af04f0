using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Xml.Serialization;
using Quasania.Chart.Classes;
using Quasania.Chart.Enums;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;

namespace Quasania.Extension.Indicators
{
    /// <summary>
    /// Hull moving average of the price whose length follows the dominant cycle: D is the dominant
    /// cycle of WMA(Input, PreSmooth) between MinCycle and MaxCycle, as HmaCycleOscillatorAdaptive
    /// finds it, L = max(1, round(LengthMultiplier * D)); raw = 2 * WMA(Input, L / 2) - WMA(Input, L)
    /// and AdaptiveHMA = WMA(raw, floor(sqrt(L))) over the raw values since D first exists (NaN
    /// before).
    /// </summary>
    public class HmaCycleAdaptiveOnPrice : IndicatorExtension
    {
        private const string IndicatorName = "HMA Cycle Adaptive On Price";
        private const string IndicatorGuid = "B2E95A17-0C4D-4F86-A3B1-5D7E2C9F4A60";
        private const string Parameters = "Parameters";

        private Series<double> _smooth;
        private Series<double> _raw;
        private int _firstBar;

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
        [Display(Name = "Length Multiplier", GroupName = Parameters, Order = 4)]
        public double LengthMultiplier { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> AdaptiveHMA { get; set; }

        public override void OnStateChanged()
        {
            // Defaults only. Series are made at DataLoaded, once the input exists.
            if (State == State.SetDefaults)
            {
                Name = IndicatorName;
                Guid = new Guid(IndicatorGuid);
                MinCycle = 10;
                MaxCycle = 48;
                PreSmooth = 4;
                LengthMultiplier = 1.6;
            }
            else if (State == State.DataLoaded)
            {
                AdaptiveHMA = new Series<double> { Name = "AdaptiveHMA" };
                AddSeries(AdaptiveHMA);
                _smooth = new Series<double>();
                AddSeries(_smooth);
                _raw = new Series<double>();
                AddSeries(_raw);
                // -1 means no bar has had a dominant cycle yet. It is reset here so a reload
                // starts the count afresh.
                _firstBar = -1;

                if (Options.ShowPlots)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            AddPanePlot(new Plot(Colors.Teal, IndicatorName, 2d, PlotLineType.Line, PlotChartType.Line) { DataSource = AdaptiveHMA });
        }

        public override void OnBarUpdate()
        {
            // _smooth is written on every bar, even those where no cycle is found, so
            // DominantCycle always sees a full series.
            _smooth[0] = Custom.Indicators.Default.WMA.Calculate(Input, PreSmooth, CurrentBar + 1);

            // The last argument counts the smoothed values usable so far. For example, PreSmooth 4
            // at CurrentBar 10 gives 8. A period of 0 means no cycle yet, and _raw and AdaptiveHMA
            // are not written on that bar.
            int period = Indicators.HmaCycleOscillatorAdaptive.DominantCycle(_smooth, MinCycle, MaxCycle, CurrentBar + 2 - PreSmooth);
            if (period == 0)
            {
                return;
            }

            // Set once and never cleared, even if a later bar finds no cycle again.
            if (_firstBar < 0)
            {
                _firstBar = CurrentBar;
            }

            // For example, period 20 with multiplier 1.6 gives length 32. The WMAs then use 16 and
            // 32, and sqrt(32) truncates to 5. Math.Max keeps every length at least 1 when the
            // multiplier is small.
            int length = Math.Max(1, (int)Math.Round(LengthMultiplier * period));
            int available = CurrentBar + 1;
            _raw[0] = 2 * Custom.Indicators.Default.WMA.Calculate(Input, Math.Max(1, length / 2), available) - Custom.Indicators.Default.WMA.Calculate(Input, length, available);
            // The count is the number of bars since the first cycle, including this one, so the
            // final WMA reads no raw values from before _firstBar.
            AdaptiveHMA[0] = Custom.Indicators.Default.WMA.Calculate(_raw, Math.Max(1, (int)Math.Sqrt(length)), CurrentBar - _firstBar + 1);
        }
    }
}
