/*
 * Holds one stock row of the instrument file. InstrumentMapHeader binds each property by its name,
 * so a property name must equal its column header with underscores and quotes dropped, in any
 * case.
 */
namespace Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes
{
    /// <summary>
    /// A stock's row ("Stock" section). Read by InstrumentsDataReader through InstrumentMapHeader
    /// and mapped to DxFeedInstrument.
    /// </summary>
    public class Stock
    {
        public string Type { get; set; }

        public string Symbol { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// A LOCAL_SYMBOL header column would fill this, because the header match drops the
        /// underscore; a column missing from the section's header leaves it null.
        /// </summary>
        public string LocalSymbol { get; set; }

        public string LocalDescription { get; set; }

        public string Country { get; set; }

        public string Opol { get; set; }

        public string ExchangeData { get; set; }

        public string Exchanges { get; set; }

        public string Currency { get; set; }

        public string BaseCurrency { get; set; }

        public string Cfi { get; set; }

        public string Isin { get; set; }

        public string Sedol { get; set; }

        public string Cusip { get; set; }

        /// <summary>
        /// This is read as a number, so a cell in this column that is not numeric fails the row's
        /// conversion instead of staying text.
        /// </summary>
        public double? Icb { get; set; }

        public double? Sic { get; set; }

        public string PriceIncrements { get; set; }

        public string TradingHours { get; set; }
    }
}
