using Quasania.Core.DataProviders.Common;

namespace Quasania.Core.DataProviders.InteractiveBrokers
{
    /// <summary>
    /// Where InteractiveBrokersClient finds TWS or IB Gateway: host, API port and the client id
    /// under which it connects (TWS refuses a second connection with an id already in use).
    /// </summary>
    public class IBClientConfiguration : ClientConfiguration
    {
        public string Host { get; set; }

        public int Port { get; set; }

        public int ClientId { get; set; }
    }
}
