/*
 * Holds the values a user enters to connect to BitGet: the API key, secret and passphrase, plus
 * the connection type. Each is marked CustomConnectionOption and carries a Display name, group and
 * order. The three Credential fields come first (orders 0 to 2), and the connection type follows
 * at order 3 in its own Connection group.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using Quasania.Core.Attributes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.Helpers;

namespace Quasania.Core.DataProviders.BitGet
{
    public class BitGetConnectionOptions : ConnectionOptionsBase
    {
        private string _apiKey;
        private string _apiSecret;
        private string _apiPassphrase;
        private ConnectionType _connectionType;

        [CustomConnectionOption]
        [Display(Name = "API Key", GroupName = "Credential", Order = 0)]
        public string APIKey
        {
            get { return _apiKey; }
            set { _apiKey = value; }
        }

        [CustomConnectionOption]
        [Display(Name = "API Secret", GroupName = "Credential", Order = 1)]
        public string APISecret
        {
            get { return _apiSecret; }
            set { _apiSecret = value; }
        }

        [CustomConnectionOption]
        [Display(Name = "API Passphrase", GroupName = "Credential", Order = 2)]
        public string APIPassphrase
        {
            get { return _apiPassphrase; }
            set { _apiPassphrase = value; }
        }

        [CustomConnectionOption]
        [Display(Name = "Connection type", GroupName = "Connection", Order = 3)]
        public ConnectionType ConnectionType
        {
            get => _connectionType;
            // The setter is private, so outside code can read the connection type but must change
            // it through SetConnectionType.
            private set => _connectionType = value;
        }

        public void SetConnectionType(ConnectionType connectionType)
        {
            ConnectionType = connectionType;
        }
    }
}
