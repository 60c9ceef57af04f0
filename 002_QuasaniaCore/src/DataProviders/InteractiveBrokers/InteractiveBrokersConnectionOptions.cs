using System.ComponentModel.DataAnnotations;
using Quasania.Core.Attributes;
using Quasania.Core.DataProviders.Common;

namespace Quasania.Core.DataProviders.InteractiveBrokers
{
    /// <summary>
    /// Connection settings shown to the user: the connection type and where TWS or IB Gateway
    /// listens, by default on this machine at TWS's paper-trading API port.
    /// </summary>
    public class InteractiveBrokersConnectionOptions : ConnectionOptionsBase
    {
        [CustomConnectionOption]
        [Display(Name = "Connection type", GroupName = "Connection", Order = 0)]
        public IBConnectionType ConnectionType { get; set; }

        [CustomConnectionOption]
        [Display(Name = "Host", GroupName = "Connection", Order = 1)]
        public string Host { get; set; } = "127.0.0.1";

        [CustomConnectionOption]
        [Display(Name = "Port", GroupName = "Connection", Order = 2)]
        public int Port { get; set; } = 7497;

        [CustomConnectionOption]
        [Display(Name = "Client id", GroupName = "Connection", Order = 3)]
        public int ClientId { get; set; }
    }
}
