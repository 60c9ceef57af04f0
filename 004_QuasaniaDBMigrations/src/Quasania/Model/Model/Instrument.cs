/*
 * Holds one instrument of a connection, with its symbol fields, sizing numbers and free-text data,
 * in the Instruments set. It belongs to its connection through ConnectionId, which pairs with
 * Connection.Instruments, and joins instrument lists through InstrumentInstrumentList rows.
 */
namespace Quasania.Model.Model
{
    /// <summary>
    /// An instrument stored for a connection.
    /// </summary>
    public class Instrument
    {
        public int Id { get; set; }

        public string Base { get; set; }

        public int ConnectionId { get; set; }

        public string Currency { get; set; }

        public string Description { get; set; }

        public string DpId { get; set; }

        public string Exchange { get; set; }

        public string LocalSymbol { get; set; }

        /// <summary>
        /// Nullable, so an unknown size is stored as null rather than 0.
        /// </summary>
        public double? MinLotSize { get; set; }

        public double? Multiplier { get; set; }

        public double? Notional { get; set; }

        public string PriceIncrements { get; set; }

        public string ProviderData { get; set; }

        public string Quote { get; set; }

        public string Symbol { get; set; }

        public string TradingHours { get; set; }

        public string Type { get; set; }

        public List<InstrumentInstrumentList> InstrumentInstrumentLists { get; set; } = new List<InstrumentInstrumentList>();
    }
}
