/*
 * Extends the shared client configuration with a passphrase held in a plain backing field.
 */
using Quasania.Core.DataProviders.Common;

namespace Quasania.Core.DataProviders.Kucoin;

public class KucoinClientConfiguration : ClientConfiguration
{
    private string passphrase;

    public string Passphrase
    {
        get => passphrase;
        set => passphrase = value;
    }
}
