namespace Quasania.Model.Model
{
    /// <summary>
    /// A connection of the user to a data provider, with its options and stored instruments.
    /// </summary>
    public class Connection
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public int DataProviderId { get; set; }

        public bool IsSystem { get; set; }

        public string Name { get; set; }

        public DataProvider DataProvider { get; set; }

        public List<ConnectionOption> Options { get; set; } = new List<ConnectionOption>();

        public List<Instrument> Instruments { get; set; } = new List<Instrument>();
    }
}
