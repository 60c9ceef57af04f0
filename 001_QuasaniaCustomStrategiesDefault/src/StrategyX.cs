/*
 * A strategy that adds a daily data series and, on each bar update, prints the current bar index
 * and time with the daily series' bar count, and once that count reaches 1 also its date and
 * close.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Quasania.Chart.Classes;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Quasania.Custom.Indicators.Default;

namespace Quasania.Custom.Strategies.Default
{
    public class StrategyX : Strategy
    {
        #region Strategy Info

        public override void OnStateChanged() 
        {
           if (State == State.SetDefaults)
            {
                SetSystemName();
            }
            else if (State == State.Configure)
            {
                ClearDebug();
                // The added daily series becomes index 1, which is what CurrentBars[1],
                // DateTimes[1] and Closes[1] refer to in OnBarUpdate.
                AddDataSeries(DataSeriesType.Day, 1); 
            }
            
        }


        public override void OnBarUpdate()
        {
   
            // While the daily series' bar index is below 1 (e.g. 0), only the short line is
            // printed and the method returns before any daily value is read.
            if (CurrentBars[1] < 1)
            {
                Print($"CurentBarsH1:   {CurrentBar} | DateTime H1: {DateTime[0]} | CurentBarsDay: + {CurrentBars[1]} ");          
                return;
            }

            Print($"CurentBarsH1:   {CurrentBar} | DateTime H1: {DateTime[0]} | CurentBarsD1: + {CurrentBars[1]}  DateTime D1: {DateTimes[1][0]}  Close D1={Closes[1][0]}");
        }

        #endregion

        #region Strategy Parameters

        /// <summary>
        /// Hidden from the property grid and left out of XML serialization.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Series<double> EMADailySeries { get; set; }

        #endregion

        #region Private Fields

        const string SystemVersion = " V1.0";
        private const string StrategyName = "STGX";
        private const string StrategyGuid = "4459CA95-57D9-4E71-9039-6A9278B073FF";

        // объявление экземпляров индикаторов и элементов графика
        private EMA _emaDaily;
        private Plot _emaDailyPlot;
        private void SetSystemName()
        {
            IsAutoscale = true;
            // SystemVersion's leading space separates the parts, giving "STGX V1.0".
            Name = StrategyName + SystemVersion;
            Guid = new Guid(StrategyGuid);
            Version = SystemVersion;
        }
        #endregion
    }
}
