/*
 * Holds the BitStamp API key, API secret and connection type as connection options on top of
 * ConnectionOptionsBase, each tagged with CustomConnectionOption and with Display metadata that
 * gives its label, group and order.
 */
using Quasania.Core.Attributes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using System.ComponentModel.DataAnnotations;

namespace Quasania.Core.DataProviders.BitStamp
{
    public class BitStampConnectionOptions : ConnectionOptionsBase
    {
        private string _apiKey;
        private string _apiSecret;
        private ConnectionType _connectionType;

        [CustomConnectionOption]
        [Display(Name = "API Key", GroupName = "Credential", Order = 0)]
        public string APIKey
        {
            get => _apiKey;
            set => _apiKey = value;
        }

        [CustomConnectionOption]
        [Display(Name = "API Secret", GroupName = "Credential", Order = 1)]
        public string APISecret
        {
            get => _apiSecret;
            set => _apiSecret = value;
        }

        [CustomConnectionOption]
        [Display(Name = "Connection type", GroupName = "Connection", Order = 3)]
        public ConnectionType ConnectionType
        {
            get => _connectionType;
            private set => _connectionType = value;
        }

        /// <summary>
        /// ConnectionType has a private setter, so code outside the class can change it only
        /// through this method, which passes the value through unchecked.
        /// </summary>
        public void SetConnectionType(ConnectionType connectionType)
        {
            ConnectionType = connectionType;
        }
    }
}
