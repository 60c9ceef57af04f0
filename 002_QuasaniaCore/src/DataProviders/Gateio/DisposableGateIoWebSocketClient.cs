/*
 * Opens and manages exchange WebSocket connections for spot and futures market data and private
 * account streams, each keyed by the Guid its socket exposes. Each Connect method picks an
 * endpoint and calls TryConnect, which builds a socket, wires its handlers, registers it in
 * ActiveWebSockets and connects it. The Connect method then calls Subscribe with the channel and
 * parameters that stream needs. Incoming frames are parsed once loosely to read the event or
 * legacy method, then parsed again into the typed response for that channel and handed to the
 * matching callback in the caller's UserDataWebSocketMessages. Private subscriptions are signed
 * with HMAC-SHA512 over channel, event and time using the stored secret, and a timer pings each
 * open socket every 50 seconds.
 */
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Text;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.GateIo;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Websockets;
using Quasania.Core.DataProviders.GateIo.Websockets.Request;
using Quasania.Core.DataProviders.GateIo.Websockets.Response;
using Quasania.Core.DataProviders.Utility;
using WebSocketSharp;

namespace Quasania.Core.DataProviders.Gateio;

/// <summary>
/// Holds the API key and secret needed to sign private subscriptions. ActiveWebSockets and
/// AllSockets, used below, are inherited members rather than fields of this class.
/// </summary>
public class DisposableGateIoWebSocketClient : AbstractGateIoWebSocketClient, IDisposable, IGateIoWebSocketClient
{
    /// <summary>
    /// Used only as the HMAC-SHA512 key in CreateSignature and never placed in an outgoing frame
    /// itself.
    /// </summary>
    private readonly string _secretKey;
    /// <summary>
    /// Sent as ApiKey in the authentication block of every signed subscribe frame.
    /// </summary>
    private readonly string _apiKey;

    public DisposableGateIoWebSocketClient(GateIoClient client, string secretKey, string apiKey) : base(client)
    {
        _secretKey = secretKey;
        _apiKey = apiKey;
    }

    /// <summary>
    /// Assigned on each socket open event, so the field holds the most recently started timer.
    /// </summary>
    private System.Timers.Timer _pingPongTimer;

    /// <summary>
    /// Starts a repeating timer that sends a ping frame on the given socket. It is called from the
    /// socket's OnOpen handler, so each open event starts a new timer bound to that socket.
    /// </summary>
    private void SetTimer(GateIoWebSocket socket)
    {
        // System.Timers.Timer defaults to AutoReset, so Elapsed keeps firing every 50000 ms. It
        // runs on a thread-pool thread, not on the socket's own thread.
        _pingPongTimer =
            new System.Timers.Timer((int)TimeSpan.FromSeconds(50).TotalMilliseconds);

        _pingPongTimer.Elapsed +=
            (sender, args) =>
            {
                // Ticks that arrive while the socket is not alive send nothing, but the timer
                // keeps running.
                if (socket != null && socket.IsAlive)
                {
                    // The ping channel follows the socket URL: a URL containing "future" gets
                    // futures.ping and any other URL gets spot.ping. Time is in Unix seconds.
                    var pingPayload = new PingRequest()
                    {
                        Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                        Channel = socket.Url.ToString().Contains("future") ? "futures.ping" : "spot.ping"
                    };

                    // A failed send is only logged, so the exception does not escape onto the
                    // timer thread.
                    try
                    {
                        socket.Send(JsonConvert.SerializeObject(pingPayload));
                    }
                    catch (Exception e)
                    {
                        LogController.Print("Sending PingMessage is failed. " + e.Message);
                    }
                }
            };


        _pingPongTimer.Start();
    }

    public void Dispose()
    {
        return;
    }


    #region StartWSConnection

    /// <summary>
    /// Opens an order book stream and returns its socket Guid. Spot subscribes with the legacy
    /// method frame, depth 100 and a 1000ms interval; futures subscribe to
    /// futures.order_book_update through the plain frame.
    /// </summary>
    public Guid ConnectToDepthWebSocket(UserDataWebSocketMessages messageEventHandler, GateIoMarketType mt,
        string symbol,
        bool isTestMode, int levels)
    {
        // Rejects a null or empty symbol before any socket is created.
        Guard.AgainstNullOrEmpty(symbol, nameof(symbol));
        // Spot uses the public stream with the legacy flag on, matching the legacy
        // "spot.order_book" subscription below. Futures use the stream of the contract's settle
        // currency, as trades do.
        var wsClient = mt == GateIoMarketType.SPOT
            ? TryConnect(
                GateIoEndpoints.GetSpotPublicStream(isTestMode, true).Uri,
                messageEventHandler)
            : TryConnect(
                GateIoEndpoints.GetFuturePublicStream(symbol.Split('_')[1].ToLower(), isTestMode)
                    .Uri,
                messageEventHandler);

        // The legacy flag makes Subscribe build a method/params frame, which needs this three-item
        // shape: symbol, an integer depth written as text, and an interval.
        if (mt == GateIoMarketType.SPOT)
        {
            Subscribe(
                wsClient,
                "spot.order_book",
                new List<string> { symbol, 100.ToString(), "1000ms" },
                isLegacy: true);
        }
        else
        {
            // For a symbol such as BTC_USDT, the payload is the single string "BTC_USDT:".
            Subscribe(
                wsClient,
                "futures.order_book_update",
                new List<string> { $"{symbol}:" },
                isLegacy: false);
        }

        return wsClient;
    }

    /// <summary>
    /// Connect to spot trades websocket
    /// </summary>
    /// <param name="messageEventHandler"></param>
    /// <param name="symbol"></param>
    /// <param name="isTestMode"></param>
    /// <returns>WebsocketId</returns>
    public Guid ConnectToSpotTradesWebSocket(
        WebSocketMessageHandler<GateIoWebSocketResponse<SpotTradesResponse>> messageEventHandler,
        string symbol,
        bool isTestMode)
    {
        Guard.AgainstNullOrEmpty(symbol, nameof(symbol));
        // Only the spot trade callback is set, so frames from other channels on this socket are
        // parsed but reach no callback.
        var userDataWebSocketMessage = new UserDataWebSocketMessages()
        {
            SpotTradeMessageHandler = messageEventHandler
        };

        // Uses the non-legacy spot public stream, unlike the spot depth stream.
        var wsClient = TryConnect(
            GateIoEndpoints.GetSpotPublicStream(isTestMode, false).Uri,
            userDataWebSocketMessage);

        Subscribe(wsClient, "spot.trades", new List<string> { symbol });

        return wsClient;
    }

    /// <summary>
    /// Connect to future trades websocket
    /// </summary>
    /// <param name="messageEventHandler"></param>
    /// <param name="symbol"></param>
    /// <param name="isTestMode"></param>
    /// <returns>WebsocketId</returns>
    public Guid ConnectToFutureTradesWebSocket(
        WebSocketMessageHandler<GateIoWebSocketResponse<List<FutureTradesResponse>>> messageEventHandler,
        string symbol,
        bool isTestMode)
    {
        Guard.AgainstNullOrEmpty(symbol, nameof(symbol));
        var userDataWebSocketMessage = new UserDataWebSocketMessages()
        {
            FutureTradeMessageHandler = messageEventHandler
        };

        // The settle currency is the part after the first underscore, lowercased: BTC_USDT gives
        // usdt. A symbol with no underscore throws IndexOutOfRangeException here, before any
        // socket exists.
        var wsClient = TryConnect(
            GateIoEndpoints.GetFuturePublicStream(symbol.Split('_')[1].ToLower(), isTestMode).Uri,
            userDataWebSocketMessage);

        Subscribe(wsClient, "futures.trades", new List<string> { symbol });

        return wsClient;
    }

    /// <summary>
    /// Connect to spot private user data websocket
    /// </summary>
    /// <param name="isTestMode"></param>
    /// <param name="messageEventHandler"></param>
    /// <returns>WebsocketId</returns>
    public Guid ConnectToSpotUserDataWebSocket(
        UserDataWebSocketMessages messageEventHandler,
        bool isTestMode)
    {
        // Private spot channels use the same stream URL as spot trades and differ only by the
        // signed subscribe frames below.
        var wsClient = TryConnect(
            GateIoEndpoints.GetSpotPublicStream(isTestMode, false).Uri,
            messageEventHandler);

        // Three signed subscriptions go out in order on one socket. Orders and price orders pass
        // "!all" as their only payload item, while balances sends a null payload.
        Subscribe(wsClient, "spot.orders", new List<string> { "!all" }, isAuthenticated: true);
        Subscribe(wsClient, "spot.balances", null, isAuthenticated: true);
        Subscribe(wsClient, "spot.priceorders", new List<string> { "!all" }, isAuthenticated: true);

        return wsClient;
    }

    public Guid ConnectToFuturesUserDataWebSocket(UserDataWebSocketMessages messageEventHandler, bool isTestMode,
        long userId)
    {
        // Uses the stream for the fixed settle currency in Constants.Settle rather than one taken
        // from a symbol.
        var wsClient = TryConnect(
            GateIoEndpoints.GetFuturePublicStream(Constants.Settle, isTestMode).Uri,
            messageEventHandler);

        // Each futures private channel takes the user id as its first payload item. Positions
        // omits the "!all" item that the other three channels add.
        Subscribe(wsClient, "futures.orders", new List<string> { userId.ToString(), "!all" }, isAuthenticated: true);
        Subscribe(wsClient, "futures.usertrades", new List<string> { userId.ToString(), "!all" }, isAuthenticated: true);
        Subscribe(wsClient, "futures.positions", new List<string> { userId.ToString() }, isAuthenticated: true);
        Subscribe(wsClient, "futures.autoorders", new List<string> { userId.ToString(), "!all" },
            isAuthenticated: true);

        return wsClient;
    }

    /// <summary>
    /// Removes the socket from ActiveWebSockets and closes it with a normal close code, except when
    /// called from the error handler, where the socket is only forgotten. An unknown id throws, so
    /// a second call with the same id fails.
    /// </summary>
    public void CloseWebSocketInstance(Guid id, bool fromError = false)
    {
        if (ActiveWebSockets.ContainsKey(id))
        {
            var socket = ActiveWebSockets[id];
            ActiveWebSockets.Remove(id);

            if (!fromError)
            {
                socket.Close(CloseStatusCode.Normal);
            }
        }
        else
        {
            throw new Exception("Cannot find WebSocket " + id);
        }
    }

    #endregion

    /// <summary>
    /// Builds a socket for uri, attaches the open, message, error, close and log handlers,
    /// registers the socket under its Id and connects. Handlers and registration come before
    /// Connect so that the open event starts the ping timer and Subscribe, called right after this
    /// returns, finds the socket by Id.
    /// </summary>
    protected virtual Guid TryConnect(Uri uri, UserDataWebSocketMessages userDataWebSocketMessages)
    {
        var client = new GateIoWebSocket(uri.AbsoluteUri);
        // Debug level lets every library log entry reach the Output filter set below, and that
        // filter then prints only errors and entries mentioning Suppress.
        client.Log.Level = LogLevel.Debug;
        client.OnOpen += (o, e) => { this.SetTimer(client); };
        client.OnMessage += (o, e) =>
        {
            // Routing is by substring. A frame containing "result" takes the event/channel path;
            // otherwise a frame containing "method" takes the legacy path. Frames matching neither
            // are dropped, and a frame containing both takes the first path.
            if (e.Data.Contains("result"))
            {
                // This first pass uses an object result only to read Event and Channel. The frame
                // is deserialized again below into the typed response for its channel.
                GateIoWebSocketResponse<object> wsResponse =
                    JsonConvert.DeserializeObject<GateIoWebSocketResponse<object>>(e.Data);
                if (!string.IsNullOrEmpty(wsResponse.Event))

                    switch (wsResponse.Event)
                    {
                        // Pong replies end handling at once. Events other than pong and update
                        // have no case and are ignored.
                        case "pong":
                            return;
                        case "update":
                            // Each known channel gets its own typed parse and its matching
                            // nullable callback. A frame on a channel with no case, or whose
                            // callback is null, is dropped silently.
                            switch (wsResponse.Channel)
                            {
                                case "spot.trades":
                                    var spotTradesMessage =
                                        JsonConvert.DeserializeObject<GateIoWebSocketResponse<SpotTradesResponse>>(
                                            e.Data);

                                    userDataWebSocketMessages.SpotTradeMessageHandler?.Invoke(spotTradesMessage);
                                    break;
                                case "futures.trades":
                                    var futuresTradesMessage =
                                        JsonConvert
                                            .DeserializeObject<GateIoWebSocketResponse<List<FutureTradesResponse>>>(
                                                e.Data);

                                    userDataWebSocketMessages.FutureTradeMessageHandler
                                        ?.Invoke(futuresTradesMessage);
                                    break;
                                case "spot.order_book":
                                    var spotBookSnapshotMessage =
                                        JsonConvert
                                            .DeserializeObject<GateIoWebSocketResponse<SpotOrderBookSnapshotResponse>
                                            >(e.Data);

                                    userDataWebSocketMessages.SpotBookSnapshotMessageHandler
                                        ?.Invoke(spotBookSnapshotMessage);
                                    break;
                                case "spot.order_book_update":
                                    var spotBookUpdateMessage =
                                        JsonConvert
                                            .DeserializeObject<GateIoWebSocketResponse<SpotOrderBookUpdateResponse>>(
                                                e.Data);

                                    userDataWebSocketMessages.SpotBookUpdateMessageHandler
                                        ?.Invoke(spotBookUpdateMessage);
                                    break;
                                case "futures.order_book_update":
                                    var futureBookUpdateMessage =
                                        JsonConvert
                                            .DeserializeObject<GateIoWebSocketResponse<FutureOrderBookResponse>>(
                                                e.Data);

                                    userDataWebSocketMessages.FutureBookUpdateMessageHandler
                                        ?.Invoke(futureBookUpdateMessage);
                                    break;
                                case "spot.orders":
                                    var spotOrderUpdateMessage =
                                        JsonConvert.DeserializeObject<GateIoWebSocketResponse<List<SpotOrderResponse>>>(
                                            e.Data);

                                    userDataWebSocketMessages.SpotOrderUpdateMessageHandler
                                        ?.Invoke(spotOrderUpdateMessage);
                                    break;
                                case "spot.balances":
                                    var spotBalanceUpdateMessage =
                                        JsonConvert
                                            .DeserializeObject<GateIoWebSocketResponse<List<SpotBalanceResponse>>>(
                                                e.Data);

                                    userDataWebSocketMessages.SpotBalanceUpdateMessageHandler
                                        ?.Invoke(spotBalanceUpdateMessage);
                                    break;
                                // This case and the futures cases below print parse or callback
                                // failures to the console and rethrow, so the exception leaves the
                                // message handler.
                                case "spot.priceorders":
                                    try
                                    {
                                        var spotPriceTriggeredOrdersUpdateMessage =
                                            JsonConvert
                                                .DeserializeObject<
                                                    GateIoWebSocketResponse<SpotPriceTriggeredOrderResponseWs>
                                                >(e.Data);

                                        userDataWebSocketMessages.SpotPriceTriggeredOrdersUpdateMessageHandler
                                            ?.Invoke(spotPriceTriggeredOrdersUpdateMessage);
                                    }
                                    catch (Exception exception)
                                    {
                                        Console.WriteLine(exception);
                                        throw;
                                    }

                                    break;
                                case "futures.orders":
                                    try
                                    {
                                        var futuresOrderUpdateMessage =
                                            JsonConvert.DeserializeObject<
                                                GateIoWebSocketResponse<List<FutureOrderResponse>>>(e.Data);
                                        userDataWebSocketMessages.FuturesOrdersUpdateHandler
                                            ?.Invoke(futuresOrderUpdateMessage);
                                    }
                                    catch (Exception exception)
                                    {
                                        Console.WriteLine(exception);
                                        throw;
                                    }

                                    break;
                                case "futures.autoorders":
                                    try
                                    {
                                        var futuresAuthOrderUpdateMessage =
                                            JsonConvert
                                                .DeserializeObject<
                                                    GateIoWebSocketResponse<List<FuturesAutoOrderResponse>>>(e.Data);

                                        userDataWebSocketMessages.FuturesAutoOrdersUpdateHandler
                                            ?.Invoke(futuresAuthOrderUpdateMessage);
                                    }
                                    catch (Exception exception)
                                    {
                                        Console.WriteLine(exception);
                                        throw;
                                    }

                                    break;
                                case "futures.positions":
                                    try
                                    {
                                        var futuresPositionsUpdateMessage =
                                            JsonConvert
                                                .DeserializeObject<
                                                    GateIoWebSocketResponse<List<FuturePositionsResponseItem>>>(e.Data);

                                        userDataWebSocketMessages.FuturesPositionsUpdateHandler
                                            ?.Invoke(futuresPositionsUpdateMessage);
                                    }
                                    catch (Exception exception)
                                    {
                                        Console.WriteLine(exception);
                                        throw;
                                    }

                                    break;
                            }

                            break;
                    }
            }
            else if (e.Data.Contains("method"))
            {
                // Legacy frames carry Method instead of Event and Channel, so they are read with
                // the legacy response type.
                var wsResponse = JsonConvert.DeserializeObject<GateIoLegacyWebSocketResponse<object>>(e.Data);

                if (!string.IsNullOrEmpty(wsResponse.Method))
                    switch (wsResponse.Method)
                    {
                        case "depth.partial":
                            var spotBookSnapshotMessage =
                                JsonConvert
                                    .DeserializeObject<GateIoLegacyWebSocketResponse<LegacySpotOrderBookSnapshot>
                                    >(e.Data);

                            // Only the legacy snapshot is stamped with the socket Id; legacy
                            // updates reach their callback without it.
                            spotBookSnapshotMessage.WebSocketId = client.Id;

                            userDataWebSocketMessages.LegacySpotOrderBookSnapshotMessageHandler
                                ?.Invoke(spotBookSnapshotMessage);
                            break;
                        // Updates keep an untyped object result, so the callback has to interpret
                        // the payload itself.
                        case "depth.update":
                            var spotBookUpdateMessage =
                                JsonConvert
                                    .DeserializeObject<GateIoLegacyWebSocketResponse<object>>(e.Data);

                            userDataWebSocketMessages.LegacySpotOrderBookUpdateMessageHandler
                                ?.Invoke(spotBookUpdateMessage);
                            break;
                    }
            }
        };
        // On error, the failure is logged and the socket is dropped from ActiveWebSockets without
        // an explicit close. An exception holding the error args under the "error" key is then
        // thrown from inside the handler.
        client.OnError += (o, e) =>
        {
            LogController.Print(
                $"[{client.Id}] Cryptocom Client WebSocket occur error. Message : {e.Message}"
            );
            var ex = new Exception("GateIo Client WebSocket occur error.") { Data = { { "error", e } } };
            OnWebSocketClose();
            CloseWebSocketInstance(client.Id, fromError: true);
            throw ex;
        };
        // Logs the close reason and code. The socket stays in ActiveWebSockets unless
        // CloseWebSocketInstance has removed it.
        client.OnClose += (o, e) =>
        {
            LogController.Print(
                $"[{client.Id}] Gateio Client WebSocket Closed. " +
                $"Reason : {e.Reason}" +
                $"Code : {e.Code.ToString()}"
            );
            this.OnWebSocketClose();
        };

        client.Log.Output = (data, s) =>
        {
            if (data.Level == LogLevel.Error || data.Message.Contains("Suppress"))
            {
                LogController.Print(
                    $"[GateIo webSocket] Message : {data.Message}");
            }
        };


        // The socket is added to both collections before connecting. CloseWebSocketInstance
        // removes it only from ActiveWebSockets, so AllSockets keeps it.
        ActiveWebSockets.TryAdd(client.Id, client);
        AllSockets.Add(client);
        // The protocols must be set before Connect so that the TLS handshake uses them.
        client.SslConfiguration.EnabledSslProtocols = SupportedProtocols;
        client.Connect();

        return client.Id;
    }

    private void OnWebSocketClose()
    {
    }

    /// <summary>
    /// Send message to websocket channel
    /// If the subscription is successful, the server will send back a subscribe-response message for this subscription.
    /// </summary>
    /// <param name="websocketId">Websocket active id</param>
    /// <param name="channelName">subscription id</param>
    /// <param name="params">list of subscribe params.\nE.g, ["BTC_USDT", "100ms"]</param>
    /// <param name="isLegacy">Spot websocket methods use float precision and do not contain any information about the timeliness of information. This version of websockets supports correct float precision, and also contains a time mark for each expression. Avaliable only for Spot.</param>
    /// <param name="isAuthenticated">Channel type is a general authorization type. Signature verification is required to subscribe to private services such as order services. See Authentication for signature generation algorithm. The authentication in each message body contains API KEY and signatures. Required for all private channels.</param>
    public virtual void Subscribe(Guid websocketId, string channelName, List<string> @params, bool isLegacy = false,
        bool isAuthenticated = false)
    {
        // The indexer throws KeyNotFoundException for an id that was closed or never registered.
        var socket = ActiveWebSockets[websocketId];

        // Authentication takes precedence over the legacy flag, so a call with both set sends a
        // signed frame. Only a legacy call without authentication builds the method/params frame.
        if (!isLegacy && !isAuthenticated)
        {
            var message = new GateIoWebSocketRequestPayload
            {
                Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                Event = "subscribe",
                Channel = channelName,
                Payload = @params
            };

            socket.Send(JsonConvert.SerializeObject(message));
        }
        else if (isAuthenticated)
        {
            // One timestamp feeds Time, Id and the signature, so the signed time matches the sent
            // time. Id is that second count times one million; for example, time 5 gives Id
            // 5000000.
            var time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var message = new GatIoAuthenticatedWebSocketRequestPayload()
            {
                Id = time * (long)Math.Pow(10, 6),
                Time = time,
                Event = "subscribe",
                Channel = channelName,
                Payload = @params,
                Authentication = CreateWebSocketAuthPayload(channelName, "subscribe",
                    time.ToString())
            };

            socket.Send(JsonConvert.SerializeObject(message));
        }
        else
        {
            // Params needs at least three items, and the second must parse as an int:
            // ["BTC_USDT","100","1000ms"] becomes ["BTC_USDT", 100, "1000ms"]. Fewer items throw
            // ArgumentOutOfRangeException, and a non-numeric depth throws FormatException.
            var message = new GateIoLegacyWebSocketRequestPayload
            {
                Id = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                Method = channelName,
                Params = new List<object>() { @params[0], int.Parse(@params[1]), @params[2] }
            };

            socket.Send(JsonConvert.SerializeObject(message));
        }
    }

    /// <summary>
    /// Unsubscribes from websocket endpoint channel
    /// </summary>
    /// <param name="websocketId">Websocket active id</param>
    /// <param name="channelName">subscription id</param>
    /// <param name="params">list of params to cancel subscription.\nExample: ["BTC_USDT", "100ms"]</param>
    public void UnSubscribe(Guid websocketId, string channelName, List<string> @params)
    {
        // Builds the plain event/channel frame even for channels that were subscribed with a
        // legacy or signed frame.
        var socket = ActiveWebSockets[websocketId];
        var message = new GateIoWebSocketRequestPayload
        {
            Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            Event = "unsubscribe",
            Channel = channelName,
            Payload = @params
        };

        socket.Send(JsonConvert.SerializeObject(message));
        socket.Send(JsonConvert.SerializeObject(message));
    }

    /// <summary>
    /// User authentication: Signature is required for subscription to private channels, such as order channel, balance channel, etc. .
    /// </summary>
    /// <param name="channel">Channel name</param>
    /// <param name="eventString">Event name</param>
    /// <param name="time"></param>
    /// <returns></returns>
    private string CreateSignature(string channel, string eventString, string time)
    {
        // The signed text joins channel, event and time as a query string, for example
        // channel=spot.orders&event=subscribe&time=5.
        var message = $"channel={channel}&event={eventString}&time={time}";

        // HMAC-SHA512 keyed with the UTF-8 bytes of the secret produces 64 bytes.
        var signatureBytes = new HMACSHA512(Encoding.UTF8.GetBytes(_secretKey))
            .ComputeHash(Encoding.UTF8.GetBytes(message));

        // Each byte becomes two lowercase hex digits, so the signature is 128 characters long.
        var sBuilder = new StringBuilder(signatureBytes.Length * 2);

        foreach (var d in signatureBytes) sBuilder.AppendFormat("{0:x2}", d);

        return sBuilder.ToString();
    }

    /// <summary>
    /// Creates webSocket payload
    /// </summary>
    /// <returns></returns>
    private AuthenticationPayload CreateWebSocketAuthPayload(string channel, string eventString, string time)
    {
        // Bundles the API key with the signature for the given channel, event and time. The time
        // passed in must be the same value the frame sends in its Time field, or the signature
        // will not match it.
        return new AuthenticationPayload
        {
            Method = "api_key",
            ApiKey = _apiKey,
            Signature = this.CreateSignature(channel, eventString, time)
        };
    }
}
