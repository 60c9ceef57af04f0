namespace Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes
{
    /// <summary>
    /// An index's row ("Index" section). Read by InstrumentsDataReader through InstrumentMapHeader
    /// and mapped to DxFeedInstrument.
    /// </summary>
    public class Index
    {
        public string Type { get; set; }

        public string Symbol { get; set; }

        public string Description { get; set; }

        public string Country { get; set; }

        public string Opol { get; set; }

        public string Exchanges { get; set; }

        public string Currency { get; set; }

        public string Cfi { get; set; }

        public string PriceIncrements { get; set; }

        public string TradingHours { get; set; }
    }
}
