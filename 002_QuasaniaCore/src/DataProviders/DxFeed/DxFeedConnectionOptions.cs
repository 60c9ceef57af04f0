/*
 * Holds the feed's credentials and connection kind as settable option properties. Each is marked
 * as a custom connection option and given a display name, a group (Credential or Connection) and
 * an order within that group. ConnectionType can be set through its property or through
 * SetConnectionType.
 */
using System.ComponentModel.DataAnnotations;
using Quasania.Core.Attributes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;

namespace Quasania.Core.DataProviders.DxFeed;

public sealed class DxFeedConnectionOptions : ConnectionOptionsBase
{
    [CustomConnectionOption]
    [Display(Name = "UserName", GroupName = "Credential", Order = 0)]
    public string? UserName { get; set; }

    [CustomConnectionOption]
    [Display(Name = "Password", GroupName = "Credential", Order = 1)]
    public string? Password { get; set; }

    /// <summary>The bearer value of the requests until the sign-in returns a token.</summary>
    [CustomConnectionOption]
    [Display(Name = "ApiKey", GroupName = "Credential", Order = 2)]
    public string? ApiKey { get; set; }
        
    [CustomConnectionOption]
    [Display(Name = "Connection type", GroupName = "Connection", Order = 0)]
    public ConnectionType ConnectionType { get; set; }

    /// <summary>
    /// Assigns the same property as the ConnectionType setter, with no check on the value.
    /// </summary>
    public void SetConnectionType(ConnectionType connectionType)
    {
        ConnectionType = connectionType;
    }
}
