/*
 * Adds three credential strings and a connection type to the shared connection options. Attributes
 * order the key, secret and passphrase under Credential and the connection type under Connection.
 * The connection type has a private setter, so outside code changes it only through
 * SetConnectionType.
 */
using System.ComponentModel.DataAnnotations;
using Quasania.Core.Attributes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;

namespace Quasania.Core.DataProviders.Kucoin;

public class KucoinConnectionOptions : ConnectionOptionsBase
{
    private string aPIKey;
    private string aPISecret;
    private string aPIPassphrase;
    private ConnectionType connectionType;

    [CustomConnectionOption()]
    [Display(Name = "API Key", GroupName = "Credential", Order = 0)]
    public string APIKey
    {
        get => aPIKey;
        set => aPIKey = value;
    }

    [CustomConnectionOption()]
    [Display(Name = "API Secret", GroupName = "Credential", Order = 1)]
    public string APISecret
    {
        get => aPISecret;
        set => aPISecret = value;
    }

    [CustomConnectionOption()]
    [Display(Name = "API Passphrase", GroupName = "Credential", Order = 2)]
    public string APIPassphrase
    {
        get => aPIPassphrase;
        set => aPIPassphrase = value;
    }
    [CustomConnectionOption()]
    [Display(Name = "Connection type", GroupName = "Connection", Order = 0)]
    public ConnectionType ConnectionType
    {
        get => connectionType;
        private set => connectionType = value;
    }

    /// <summary>
    /// This is the only public way to change ConnectionType after construction, since its setter is
    /// private.
    /// </summary>
    public void SetConnectionType(ConnectionType connectionType)
    {
        this.ConnectionType = connectionType;
    }
}
