using System;
namespace Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes
{
    /// <summary>
    /// A future's row ("Future" section); its multiplier comes with its product's row. Read by
    /// InstrumentsDataReader through InstrumentMapHeader and mapped to DxFeedInstrument.
    /// </summary>
    public class Future
    {
        public string Type { get; set; }

        public string Symbol { get; set; }

        public string Description { get; set; }

        public string LocalSymbol { get; set; }

        public string Country { get; set; }

        public string Opol { get; set; }

        public string ExchangeData { get; set; }

        public string Exchanges { get; set; }

        public string Currency { get; set; }

        public string Cfi { get; set; }

        public string Product { get; set; }

        public string Underlying { get; set; }

        public double? Spc { get; set; }

        public string AdditionalUnderlying { get; set; }

        public string Mmy { get; set; }

        public DateTime? Expiration { get; set; }

        public DateTime? LastTrade { get; set; }

        public string PriceIncrements { get; set; }

        public string TradingHours { get; set; }
    }
}
