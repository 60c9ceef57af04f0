/*
 * Belongs to one connection by ConnectionId and holds its instruments through
 * InstrumentInstrumentList rows; InstrumentListRepository.GetAll loads those rows with each
 * Instrument, ordered by list Id.
 */
namespace Quasania.Model.Model
{
    /// <summary>
    /// A list of instruments (watchlist) of a connection.
    /// </summary>
    public class InstrumentList
    {
        public int Id { get; set; }

        public int ConnectionId { get; set; }

        public bool IsDefault { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public Connection Connection { get; set; }

        public List<InstrumentInstrumentList> InstrumentInstrumentLists { get; set; } = new List<InstrumentInstrumentList>();
    }
}
