/*
 * Holds the connection settings for the exchange: credentials, a spot-margin flag and a connection
 * type, each tagged with a display name, group and order for the connection form.
 */
using System.ComponentModel.DataAnnotations;
using Quasania.Core.Attributes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;

namespace Quasania.Core.DataProviders.Htx;

public sealed class HtxConnectionOptions : ConnectionOptionsBase
{
    [Display(Name = "API Key", GroupName = "Credential", Order = 0)]
    [CustomConnectionOption]
    public string? APIKey { get; set; }

    [Display(Name = "API Secret", GroupName = "Credential", Order = 1)]
    [CustomConnectionOption]
    public string? APISecret { get; set; }

    [Display(Name = "Connect Spot Margin", GroupName = "Credential", Order = 2)]
    [CustomConnectionOption]
    public bool ConnectSpotMargin { get; set; } = false;

    [Display(Name = "Connection type", GroupName = "Connection", Order = 0)]
    [CustomConnectionOption]
    public ConnectionType ConnectionType { get; private set; }

    /// <summary>
    /// Outside code can change ConnectionType only through this method, because its setter is
    /// private; until called it stays at the enum's zero value.
    /// </summary>
    public void SetConnectionType(ConnectionType connectionType)
    {
        ConnectionType = connectionType;
    }
}
