/*
 * Holds the credentials and connection type that a user enters for this exchange connection. Every
 * property carries CustomConnectionOption and Display metadata: GroupName splits them into the
 * Credential and Connection groups, and Order sorts them within each group. ConnectionType has a
 * private setter, so it changes only through SetConnectionType.
 */
using System.ComponentModel.DataAnnotations;
using Quasania.Core.Attributes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.I18N;

namespace Quasania.Core.DataProviders.Okx;

public class OkxConnectionOptions : ConnectionOptionsBase
{
    [CustomConnectionOption]
    [Display(Name = "API Key", GroupName = $"Credential", Order = 0)]
    public string APIKey { get; set; }

    [CustomConnectionOption]
    [Display(Name = $"API Secret", GroupName = $"Credential", Order = 1)]
    public string APISecret { get; set; }

    [CustomConnectionOption]
    [Display(Name = $"API Passphrase", GroupName = $"Credential", Order = 2)]
    public string APIPassphrase { get; set; }

    [CustomConnectionOption]
    [Display(Name = $"Connection type", GroupName = $"Connection", Order = 0)]
    public ConnectionType ConnectionType { get; private set; }

    public void SetConnectionType(ConnectionType connectionType)
    {
        ConnectionType = connectionType;
    }
}
