using Quasania.Core.DataProviders.Common;

namespace Quasania.Core.DataProviders.Okx;

/// <summary>
/// Adds the exchange's API passphrase to the common client settings; the passphrase is
/// case-sensitive.
/// </summary>
public class OkxClientConfiguration : ClientConfiguration
{
    /// <summary>
    /// OKX ban biết API Passphrase請自行輸入，且區分大小寫。
    /// </summary>
    public string Passphrase { get; set; }
}
