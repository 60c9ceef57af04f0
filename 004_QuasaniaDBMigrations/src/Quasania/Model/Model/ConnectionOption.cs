namespace Quasania.Model.Model
{
    /// <summary>
    /// A named option value (key, secret, test mode, ...) of a connection.
    /// </summary>
    public class ConnectionOption
    {
        public int Id { get; set; }

        public int ConnectionId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public Connection Connection { get; set; }
    }
}
