namespace Quasania.Model.Model
{
    /// <summary>
    /// An exchange or data feed the program can connect to.
    /// </summary>
    public class DataProvider
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public List<Connection> Connections { get; set; } = new List<Connection>();
    }
}
