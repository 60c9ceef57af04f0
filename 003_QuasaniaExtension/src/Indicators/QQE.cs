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
    /// Quantitative qualitative estimation. RSI is Wilder's RSI(RsiPeriod) (its averages are the
    /// mean of the moves so far for the first RsiPeriod moves; 50 on the first bar); RsiMa is the
    /// MyRSIAveraginMethod average of RSI over RsiAveragingPeriod; the volatility is
    /// Dar = EMA(EMA(|RsiMa - RsiMa[1]|, ATRPeriod), ATRPeriod) * VolatilityMultiplier (0 on the
    /// first bar, each EMA from its first value). TrailingLevel starts at RsiMa; then, with T its
    /// previous value: below T it is RsiMa + Dar, kept at T if RsiMa[1] was below T too and that is
    /// higher; above T it is RsiMa - Dar, kept at T if RsiMa[1] was above T too and that is lower.
    /// </summary>
    public class QQE : IndicatorExtension
    {
        /// <summary>
        /// How RsiMa averages the RSI: an EMA from its first value, or the SMA or WMA of the values
        /// so far (at most the period).
        /// </summary>
        public enum RSIAveraginMethod
        {
            EMA,
            SMA,
            WMA
        }

        private const string IndicatorName = "QQE";
        private const string IndicatorGuid = "3A7C1E95-D26B-4F08-8E43-C05B9A2D71F6";
        private const string Parameters = "Parameters";

        private Series<double> _rsi;
        private Series<double> _averageUp;
        private Series<double> _averageDown;
        private Series<double> _maAtrRsi;
        private Series<double> _dar;

        [QuasaniaProperty]
        [Display(Name = "RSI Period", GroupName = Parameters, Order = 1)]
        public int RsiPeriod { get; set; }

        [QuasaniaProperty]
        [Display(Name = "RSI Averaging Period", GroupName = Parameters, Order = 2)]
        public int RsiAveragingPeriod { get; set; }

        [QuasaniaProperty]
        [Display(Name = "RSI Averaging Method", GroupName = Parameters, Order = 3)]
        public RSIAveraginMethod MyRSIAveraginMethod { get; set; }

        [QuasaniaProperty]
        [Display(Name = "ATR Period", GroupName = Parameters, Order = 4)]
        public int ATRPeriod { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Volatility Multiplier", GroupName = Parameters, Order = 5)]
        public double VolatilityMultiplier { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> RsiMa { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> TrailingLevel { get; set; }

        public override void OnStateChanged()
        {
            if (State == State.SetDefaults)
            {
                Name = IndicatorName;
                Guid = new Guid(IndicatorGuid);
                RsiPeriod = 14;
                RsiAveragingPeriod = 5;
                MyRSIAveraginMethod = RSIAveraginMethod.EMA;
                ATRPeriod = 27;
                VolatilityMultiplier = 4.236;
            }
            else if (State == State.DataLoaded)
            {
                RsiMa = new Series<double> { Name = "RsiMa" };
                AddSeries(RsiMa);
                TrailingLevel = new Series<double> { Name = "TrailingLevel" };
                AddSeries(TrailingLevel);
                _rsi = new Series<double>();
                AddSeries(_rsi);
                _averageUp = new Series<double>();
                AddSeries(_averageUp);
                _averageDown = new Series<double>();
                AddSeries(_averageDown);
                _maAtrRsi = new Series<double>();
                AddSeries(_maAtrRsi);
                _dar = new Series<double>();
                AddSeries(_dar);

                if (Options.ShowPlots && Options.ShowPanes)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            PaneControl pane = AddPane();
            AddPanePlot(pane, new Plot(Colors.DodgerBlue, "RsiMa", 2d, PlotLineType.Line, PlotChartType.Line) { DataSource = RsiMa });
            AddPanePlot(pane, new Plot(Colors.OrangeRed, "TrailingLevel", 1d, PlotLineType.Line, PlotChartType.Line) { DataSource = TrailingLevel });
        }

        public override void OnBarUpdate()
        {
            if (CurrentBar == 0)
            {
                _averageUp[0] = 0;
                _averageDown[0] = 0;
                _rsi[0] = 50;
                RsiMa[0] = 50;
                _maAtrRsi[0] = 0;
                _dar[0] = 0;
                TrailingLevel[0] = RsiMa[0];
                return;
            }

            double change = Input[0] - Input[1];
            int count = Math.Min(CurrentBar, RsiPeriod);
            _averageUp[0] = (_averageUp[1] * (count - 1) + Math.Max(change, 0)) / count;
            _averageDown[0] = (_averageDown[1] * (count - 1) + Math.Max(-change, 0)) / count;
            _rsi[0] = _averageDown[0] == 0
                ? (_averageUp[0] == 0 ? 50 : 100)
                : 100 - 100 / (1 + _averageUp[0] / _averageDown[0]);

            RsiMa[0] = MyRSIAveraginMethod == RSIAveraginMethod.EMA ? Smoothed(_rsi[0], RsiMa[1], RsiAveragingPeriod)
                : MyRSIAveraginMethod == RSIAveraginMethod.WMA ? Custom.Indicators.Default.WMA.Calculate(_rsi, RsiAveragingPeriod, CurrentBar + 1)
                : Average(_rsi, RsiAveragingPeriod, CurrentBar + 1);

            _maAtrRsi[0] = Smoothed(Math.Abs(RsiMa[0] - RsiMa[1]), _maAtrRsi[1], ATRPeriod);
            _dar[0] = Smoothed(_maAtrRsi[0], _dar[1], ATRPeriod);
            double dar = _dar[0] * VolatilityMultiplier;

            double previous = TrailingLevel[1];
            double level = previous;
            if (RsiMa[0] < previous)
            {
                level = RsiMa[0] + dar;
                if (RsiMa[1] < previous && level > previous)
                {
                    level = previous;
                }
            }
            else if (RsiMa[0] > previous)
            {
                level = RsiMa[0] - dar;
                if (RsiMa[1] > previous && level < previous)
                {
                    level = previous;
                }
            }

            TrailingLevel[0] = level;
        }

        private static double Smoothed(double value, double previous, int period)
        {
            double k = 2d / (period + 1);
            return k * value + (1 - k) * previous;
        }

        private static double Average(Series<double> series, int period, int available)
        {
            int count = Math.Min(period, available);
            double sum = 0;
            for (int barsAgo = 0; barsAgo < count; barsAgo++)
            {
                sum += series[barsAgo];
            }

            return sum / count;
        }
    }
}
