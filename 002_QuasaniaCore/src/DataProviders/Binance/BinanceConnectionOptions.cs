/*
 * Describes the settings for a Binance connection: REST credentials, websocket credentials, a
 * connection type and switches for futures and margin. Every property carries
 * CustomConnectionOption plus a Display name, group and order, so the options can be listed by
 * group. The connection type alone is changed only through SetConnectionType.
 */
using Quasania.Core.Attributes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using System.ComponentModel.DataAnnotations;

namespace Quasania.Core.DataProviders.Binance;

public sealed class BinanceConnectionOptions : ConnectionOptionsBase
{
    #region REST setting

    [CustomConnectionOption]
    [Display(Name = "API Key", GroupName = "REST Credential", Order = 1)]
    public string APIKey { get; set; } = string.Empty;

    [CustomConnectionOption]
    [Display(Name = "API Secret", GroupName = "REST Credential", Order = 2)]
    public string APISecret { get; set; } = string.Empty;

    #endregion

    #region Websocket setting

    /// <summary>
    /// Starts at the enum's default value, and the private setter leaves SetConnectionType as the
    /// only way to change it after construction.
    /// </summary>
    [CustomConnectionOption]
    [Display(Name = "Connection type", GroupName = "Connection", Order = 0)]
    public ConnectionType ConnectionType { get; private set; } = default;

    /// <summary>
    /// Both switches are off unless set.
    /// </summary>
    [CustomConnectionOption]
    [Display(Name = "Futures enable", GroupName = "Connection", Order = 1)]
    public bool FuturesEnable { get; set; } = false;

    [CustomConnectionOption]
    [Display(Name = "Margin enable", GroupName = "Connection", Order = 2)]
    public bool MarginEnable { get; set; } = false;

    [CustomConnectionOption]
    [Display(Name = "Websocket API Key", GroupName = "Websocket Credential", Order = 3)]
    public string APIKeyWebsocket { get; set; } = string.Empty;

    [CustomConnectionOption]
    [Display(Name = "Websocket Private Key", GroupName = "Websocket Credential", Order = 4)]
    public string PrivateKeyWebsocket { get; set; } = string.Empty;

    public void SetConnectionType(ConnectionType connectionType)
    {
        ConnectionType = connectionType;
    }
    #endregion
}
