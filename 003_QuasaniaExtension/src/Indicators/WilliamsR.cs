/*
 * Computes the Williams %R oscillator for each bar and draws it as an orange line in its own pane.
 * In the SetDefaults state it sets default parameters and builds the plot and pane. In the
 * DataLoaded state it creates the value series and binds it to that plot. AssignSeries needs the
 * plot from CreatePlots, so the two steps must run in that order. OnBarUpdate then writes the
 * current bar's value.
 */
using System;
using System.Windows.Media;
using Quasania.Chart.Classes;
using Quasania.Chart.Controls;
using Quasania.Chart.Enums;
using Quasania.Chart.Interfaces;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;


namespace Quasania.Extension.Indicators
{
    public class WilliamsR : IndicatorExtension
    {
        private const string IndicatorName = "Williams %R";
        private const string IndicatorVersion = "1.0";
        private const string IndicatorGuid = "E80DC132-8B77-4B3E-81A5-7DCAF17D3784";

        private const string Parameters = "Parameters";
        private const string Visuals = "Visuals";

        #region Variables


        private Plot _williamsRPlot;

        #endregion


        #region Properties

        [QuasaniaProperty]
        [System.ComponentModel.DataAnnotations.Display(Name = "Period", GroupName = Parameters, Order = 1)]
        public int Period { get; set; }

        private PaneControl _pane;

        [QuasaniaProperty]
        [System.ComponentModel.DataAnnotations.Display(Name = "Top Threshold", GroupName = Parameters, Order = 2)]
        public int TopThr { get; set; }

        [QuasaniaProperty]
        [System.ComponentModel.DataAnnotations.Display(Name = "Bottom Threshold", GroupName = Parameters, Order = 3)]
        public int BottomThr { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
        public Series<double> WilliamsRValues { get; set; }

        #endregion

        public override void OnStateChanged()
        {
            if (State == State.SetDefaults)
            {
                SetDefaultParameterValues();
                CreatePlots();
            }
            else if (State == State.DataLoaded)
            {
                ClearDebug();
                AssignSeries();
            }
        }

        private void SetDefaultParameterValues()
        {
            Name = IndicatorName;
            Period = 14;
            Guid = new Guid(IndicatorGuid);
            TopThr = -20;
            BottomThr = -80;
        }

        private void CreatePlots()
        {
            // Plots
            _williamsRPlot = new Plot(Colors.Orange, IndicatorName, 2d, PlotLineType.Line, PlotChartType.Line);
            _williamsRPlot.Name = IndicatorName;

            _pane = AddPane();
            AddPanePlot(_pane, _williamsRPlot);
        }

        private void AssignSeries()
        {
            // A fresh series is created on every DataLoaded transition and attached as the plot's
            // data source, so the plot always draws from the current series.
            WilliamsRValues = new Series<double>();
            _williamsRPlot.DataSource = WilliamsRValues;
            AddSeries(WilliamsRValues);
        }

        public override void OnBarUpdate()
        {
            // Until CurrentBar reaches Period, the value is written as 0 rather than computed from
            // a partial window.
            if (CurrentBar < Period)
            {
                WilliamsRValues[0] = 0;
                return;
            }

            // The extremes start at opposite limits so the first bar read always replaces both.
            double highestHigh = double.MinValue;
            double lowestLow = double.MaxValue;

            for (int i = 0; i < Period; i++)
            {
                double barHigh = High[i];
                double barLow = Low[i];

                if (barHigh > highestHigh) highestHigh = barHigh;
                if (barLow < lowestLow) lowestLow = barLow;
            }

            double range = highestHigh - lowestLow;
            // A flat window would divide by zero, so the divisor falls back to 1 and the result
            // becomes -100 times the high-to-close gap.
            if (range == 0) range = 1;

            // With highest high 110, lowest low 100 and close 104, the result is -100 * 6 / 10 =
            // -60, so values run from -100 at the low to 0 at the high.
            WilliamsRValues[0] = -100 * (highestHigh - Close[0]) / range;
        }
    }
}
