/*
 * Adds a passphrase to the shared client configuration as a plain stored string, with no
 * validation.
 */
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;

namespace Quasania.Core.DataProviders.BitGet
{
    public class BitGetClientConfiguration: ClientConfiguration
    {
        private string _passphrase;

        public string Passphrase
        {
            get { return _passphrase; }
            set { _passphrase = value; }
        }
    }
}
