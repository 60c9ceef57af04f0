/*
 * Declares the status object reported for socket connection changes, plus a WebSocketSharp socket
 * subclass that carries a Guid identity.
 */
using System;
using Newtonsoft.Json;
using WebSocketSharp;

namespace Quasania.Core.DataProviders.Okx.WebSockets;

/// <summary>
/// A plain mutable set of fields: nothing here sets or validates them, so callers fill in status,
/// symbol, event type and time themselves.
/// </summary>
public class OkxConnectionStatusResponse : IWebSocketResponse
{
    private string _message;

    public string Message
    {
        get => _message;
        set => _message = value;
    }

    private string _socketType;

    public string SocketType
    {
        get => _socketType;
        set => _socketType = value;
    }

    private Common.Models.SymbolInfo _symbolInfo;

    public Common.Models.SymbolInfo SymbolInfo
    {
        get => _symbolInfo;
        set => _symbolInfo = value;
    }

    private Common.Enums.WebsocketConnectionStatus _websocketConnectionStatus;

    public Common.Enums.WebsocketConnectionStatus Status
    {
        get => _websocketConnectionStatus;
        set => _websocketConnectionStatus = value;
    }

    private string _eventType;

    public string EventType
    {
        get => _eventType;
        set => _eventType = value;
    }

    private DateTime _eventTime;

    public DateTime EventTime
    {
        get => _eventTime;
        set => _eventTime = value;
    }
}


public class OkxWebSocket : WebSocketSharp.WebSocket
{
    private Guid _id;

    /// <summary>
    /// Newtonsoft.Json serializes this property under the name "id".
    /// </summary>
    [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
    public Guid Id
    {
        get => _id;
        set => _id = value;
    }

    /// <summary>
    /// The caller supplies the Guid, and nothing here checks it for uniqueness. The url and
    /// protocols go unchanged to the WebSocketSharp base constructor.
    /// </summary>
    public OkxWebSocket(string url, Guid id, params string[] protocols) : base(url, protocols)
    {
        Id = id;
    }
}
