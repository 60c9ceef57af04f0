using System;
using Quasania.Core.Classes;
using Quasania.Core.Enums;
using Quasania.Model.Model;

namespace Quasania.Core.Interfaces
{
    /// <summary>
    /// What a data series is built from: the instrument, the bar type and size (DataSeriesType and
    /// DataSeriesValue, e.g. Minute and 5) and the format of its values. The providers turn it into
    /// their own history, live and depth requests.
    /// </summary>
    public class DataSeriesParams
    {
        public virtual Instrument Instrument { get; set; }
        public virtual DataSeriesType DataSeriesType { get; set; }
        public virtual int DataSeriesValue { get; set; }
        public DataSeriesValue DataSeriesFormat { get; set; }
        public virtual string SelectedType { get; set; }
        public string DataSeries { get; set; }
        public DateTime PeriodEnd { get; set; }

        /// <summary>The series as the editors show it, e.g. "BTCUSDT 5 Minute".</summary>
        public virtual string DataSeriesName => Instrument == null ? string.Empty : $"{Instrument.Symbol} {DataSeriesValue} {DataSeriesType}";
    }
}
