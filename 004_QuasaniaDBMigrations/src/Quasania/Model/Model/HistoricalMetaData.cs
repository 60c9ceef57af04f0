namespace Quasania.Model.Model
{
    /// <summary>
    /// The period of historical data stored for a symbol and data series of a data provider.
    /// </summary>
    public class HistoricalMetaData
    {
        public int Id { get; set; }

        public int DataProviderId { get; set; }

        public string DataSeriesType { get; set; }

        public int DataSeriesValue { get; set; }

        public string DataType { get; set; }

        public string InstrumentType { get; set; }

        public bool IsTest { get; set; }

        public DateTime PeriodStart { get; set; }

        public DateTime PeriodEnd { get; set; }

        public string Symbol { get; set; }

        public DataProvider DataProvider { get; set; }
    }
}
