/*
 * Opens BitGet WebSocket connections, subscribes them to market-data or private account channels,
 * and routes each incoming frame to a typed callback on a UserDataWebSocketMessages holder. Every
 * public Connect method builds an OnConnected callback and passes it, with an endpoint, to
 * ConnectToPublicWebSocket. That method creates the socket, registers it in ActiveWebSockets
 * before connecting, and runs the callback once Connect returns, so that Subscribe can find the
 * socket by its id. Frames are parsed twice: first loosely to read the action, channel and
 * instrument type, then again into the concrete response type those three values select. The
 * keep-alive timer field and the reconnection counter are shared by all sockets of one instance,
 * and CloseWebSocketInstance stops reconnection by removing a socket from ActiveWebSockets.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.WebSockets;
using Quasania.Core.DataProviders.BitGet.WebSockets.Response;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Utility;
using WebSocketSharp;
using Timer = System.Timers.Timer;

namespace Quasania.Core.DataProviders.BitGet
{
    /// <summary>
    /// Keeps the API key and passphrase that go into the login frame. One instance can own several
    /// sockets, and they all share the retry counter and timer field declared below.
    /// </summary>
    public class DisposableBitGetWebSocketClient : AbstractBitGetWebSocketClient, IDisposable, IBitGetWebSocketClient
    {
        /// <summary>
        /// The retry budget is shared by every socket of this instance. TryReconnect allows three
        /// scheduled retries, each run 1000 ms after the call that scheduled it, and any successful
        /// open resets the count to zero.
        /// </summary>
        private const int MaxReconnectionAttempts = 3;
        private const int ReconnectionDelayMs = 1000;
        /// <summary>
        /// Seconds between text pings. StartPing converts this to 30000 ms for System.Timers.Timer.
        /// </summary>
        private const int KeepAliveTimerSecs = 30;
        /// <summary>
        /// Holds only the timer created by the most recent open, because each OnOpen assigns a new
        /// one here.
        /// </summary>
        private Timer _keepAliveTimer;
        private readonly string _apiSecret;
        private readonly string _apiKey;
        private readonly string _apiPassphrase;
        private Guid _userDataWebSocketId;
        /// <summary>
        /// Counts retries since the last successful open of any socket. It is also written from the
        /// Task.Delay continuation in TryReconnect, not only from socket events.
        /// </summary>
        private int _reconnectionAttempts = 0;

        public DisposableBitGetWebSocketClient(BitGetClient client, string secretKey, string apiKey, string passphrase) : base(client)
        {
            _apiSecret = secretKey;
            _apiKey = apiKey;
            _apiPassphrase = passphrase;
        }
        /// <summary>
        /// Disposes only the current keep-alive timer. Sockets are closed one id at a time through
        /// CloseWebSocketInstance.
        /// </summary>
        public void Dispose()
        {
            _keepAliveTimer?.Dispose();
        }
        /// <summary>
        /// Opens a public socket for one symbol's trade stream. Only TradeMessageHandler is set on
        /// the holder, so frames for any other channel on this socket meet null handlers and are
        /// dropped.
        /// </summary>
        public Guid ConnectToTradesWebSocket(WebSocketMessageHandler<BitGetResponse<TradeResponseItem>> messageEventHandler, string symbol, string instrumentType, bool isTestMode)
        {
            Guard.AgainstNullOrEmpty(symbol, nameof(symbol));
            var messages = new UserDataWebSocketMessages();
            messages.TradeMessageHandler = messageEventHandler;
            void OnConnected(Guid id)
            {
                // The argument order matters: Subscribe reads the first entry as the instrument
                // type and the second as the instrument id.
                Subscribe(id, BitGetWebSocketChannel.Trade, new List<string> { instrumentType, symbol ?? "" });
            }

            return ConnectToPublicWebSocket(BitGetEndpoints.GetPublicStream(isTestMode, false).Uri, messages, OnConnected);
        }
        /// <summary>
        /// Opens a public socket for the order book. The caller supplies the whole handler holder,
        /// and the message routing in ConnectToPublicWebSocket decides which of its callbacks
        /// receive frames.
        /// </summary>
        public Guid ConnectToDepthWebSocket(UserDataWebSocketMessages messageEventHandler, string symbol, string instrumentType, bool isTestMode, int levels)
        {
            Guard.AgainstNullOrEmpty(symbol, nameof(symbol));
            void OnConnected(Guid id)
            {
                Subscribe(id, BitGetWebSocketChannel.Depth5, new List<string> { symbol ?? "", instrumentType });
            }
            return ConnectToPublicWebSocket(BitGetEndpoints.GetPublicStream(isTestMode, true).Uri, messageEventHandler, OnConnected);
        }
        /// <summary>
        /// Opens the private stream, logs in, and subscribes account, order, trigger-order and
        /// position channels for spot, USDT futures and cross margin, all on one socket whose id is
        /// returned. The timestamp and signature are passed through unchanged into the login frame
        /// and are not computed here.
        /// </summary>
        public Guid ConnectToUserDataWebSocket(UserDataWebSocketMessages messageEventHandler, bool isTestMode, long timestamp, string signature)
        {
            try
            {
                void OnConnected(Guid id)
                {
                    // The authenticated path of Subscribe ignores the channel name and sends a
                    // LOGIN frame. The frame carries the stored key and passphrase plus this
                    // timestamp as decimal text and the signature, and it is sent ahead of the
                    // channel requests below on the same socket.
                    Subscribe(id, BitGetWebSocketChannel.Account, new List<string> { timestamp.ToString(), signature }, true);
                    // The spot and futures balances of every coin.
                    Subscribe(id, BitGetWebSocketChannel.Account, new List<string> { BitGetProductType.SPOT, BitGetProductType.FUTURESDEFAULT });
                    // Each request is a separate frame. For the Account channel, Subscribe puts
                    // the second entry into Coin; for every other channel it goes into
                    // InstrumentId.
                    Subscribe(id, BitGetWebSocketChannel.Account, new List<string> { BitGetProductType.USDTFUTURES, BitGetProductType.FUTURESDEFAULT });
                    Subscribe(id, BitGetWebSocketChannel.PriceTriggerOrder, new List<string> { BitGetProductType.SPOT, BitGetProductType.FUTURESDEFAULT });
                    Subscribe(id, BitGetWebSocketChannel.Order, new List<string> { BitGetProductType.SPOT, BitGetProductType.FUTURESDEFAULT });
                    Subscribe(id, BitGetWebSocketChannel.Position, new List<string> { BitGetProductType.SPOT, BitGetProductType.FUTURESDEFAULT });
                    Subscribe(id, BitGetWebSocketChannel.PriceTriggerOrder, new List<string> { BitGetProductType.USDTFUTURES, BitGetProductType.FUTURESDEFAULT });
                    Subscribe(id, BitGetWebSocketChannel.Order, new List<string> { BitGetProductType.USDTFUTURES, BitGetProductType.FUTURESDEFAULT });
                    Subscribe(id, BitGetWebSocketChannel.Position, new List<string> { BitGetProductType.USDTFUTURES, BitGetProductType.FUTURESDEFAULT });
                    // Cross-margin requests use their own channel names. The snapshot branch of
                    // the message handler matches these names only when InstType is MARGINCROSS.
                    Subscribe(id, BitGetWebSocketChannel.PriceTriggerOrderResponse, new List<string> { BitGetProductType.MARGINCROSS, BitGetProductType.FUTURESDEFAULT });
                    Subscribe(id, BitGetWebSocketChannel.StandardOrder, new List<string> { BitGetProductType.MARGINCROSS, BitGetProductType.MARGIN });
                }
                return ConnectToPublicWebSocket(BitGetEndpoints.GetPrivateStream(isTestMode).Uri, messageEventHandler, OnConnected);
            }
            catch (Exception e)
            {
                // Writes the exception to the console and rethrows it unchanged, so callers still
                // see the failure.
                Console.WriteLine(e);
                throw;
            }
        }
        /// <summary>
        /// Adds a USDT-futures position subscription to a socket that is already open. Only the id
        /// is used, so frames reach whichever handler holder was given when that socket was
        /// created.
        /// </summary>
        public void ConnectToPositionsWebSocket(Guid userDataWebSocketId, UserDataWebSocketMessages messageEventHandler, bool isTestMode, long timestamp, string signature)
        {
            Subscribe(userDataWebSocketId, BitGetWebSocketChannel.Position, new List<string> { BitGetProductType.USDTFUTURES, BitGetProductType.FUTURESDEFAULT });
        }
        /// <summary>
        /// Sends one Order subscription per symbol, each with instrument type SPOT. An empty list
        /// sends nothing, and a null list throws NullReferenceException from the foreach.
        /// </summary>
        public void ConnectToSpotMarginOrdersWebSocket(Guid userDataWebSocketId, UserDataWebSocketMessages messageEventHandler, bool isTestMode, long timestamp, string signature, List<string> symbols)
        {
            foreach (var symbol in symbols)
            {
                Subscribe(userDataWebSocketId, BitGetWebSocketChannel.Order, new List<string> { BitGetProductType.SPOT, symbol });
            }
        }
        /// <summary>
        /// Creates and wires one socket, then connects synchronously. The socket is registered in
        /// ActiveWebSockets before Connect because onConnectionOpened calls Subscribe, which looks
        /// the socket up by id. If Connect throws, the id is still returned and the socket stays
        /// registered while TryReconnect retries in the background. symbolInfo is only copied into
        /// the connection-status events.
        /// </summary>
        private Guid ConnectToPublicWebSocket(Uri uri, UserDataWebSocketMessages handler, Action<Guid> onConnectionOpened, SymbolInfo symbolInfo = null)
        {
            var webSocket = new BitGetWebSocket(uri.AbsoluteUri);
            // The Trace level lets every library log entry reach the Log.Output filter set further
            // down.
            webSocket.Log.Level = LogLevel.Trace;

            webSocket.OnOpen += (sender, e) =>
            {
                // Any successful open, including one made by a reconnect, restores the full retry
                // budget for the whole instance.
                _reconnectionAttempts = 0;
                LogController.Print($"Connection opened: {webSocket.Id}");
                handler.ConnectionStatusHandler?.Invoke(new BitGetConnectionStatusResponse { Status = WebsocketConnectionStatus.ONLINE, SymbolInfo = symbolInfo, Message = "OPEN" });
                // Every open, including each reconnect, starts a fresh ping timer for this socket.
                StartPing(webSocket);
            };
            webSocket.OnMessage += (sender, e) =>
            {
                // The text pong that answers the keep-alive ping is not JSON, so it must be
                // skipped before deserialization.
                if (e.Data != "pong")
                {
                    // The first pass reads only the action and arguments, with the payload typed
                    // as object. The frame is then deserialized again below into the type chosen
                    // by its channel and instrument type. For example, action SNAPSHOT, channel
                    // Order and InstType USDTFUTURES yield
                    // BitGetResponse<FuturesOrderResponseItem>, which goes to
                    // FuturesOrdersMessageHandler.
                    var jsonRes = JsonConvert.DeserializeObject<BitGetResponse<object>>(e.Data);
                    // A frame whose action, channel or instrument type matches no case falls
                    // through every switch and is dropped without notice. A null handler property
                    // drops the frame the same way.
                    switch (jsonRes.Action)
                    {
                        // Update frames carry trades, Books5 book changes and account balance
                        // changes. Balance updates use the same types and handlers as balance
                        // snapshots.
                        case BitGetMessageAction.UPDATE:
                            switch (jsonRes.Arguments.Channel)
                            {
                                case BitGetWebSocketChannel.Trade:
                                    var tradeResponse = JsonConvert.DeserializeObject<BitGetResponse<TradeResponseItem>>(e.Data);
                                    handler.TradeMessageHandler?.Invoke(tradeResponse);
                                    break;
                                case BitGetWebSocketChannel.Books5:
                                    var depthResponse = JsonConvert.DeserializeObject<BitGetResponse<DepthResponse>>(e.Data);
                                    handler.UpdateMessageHandler?.Invoke(depthResponse);
                                    break;
                                case BitGetWebSocketChannel.Account:
                                    switch (jsonRes.Arguments.InstType)
                                    {
                                        case BitGetProductType.SPOT:
                                            var spotBalanceResponse = JsonConvert.DeserializeObject<BitGetResponse<SpotBalanceResponseItem>>(e.Data);
                                            handler.SpotBalanceMessageHandler?.Invoke(spotBalanceResponse);
                                            break;
                                        case BitGetProductType.USDTFUTURES:
                                            var futuresBalanceResponse = JsonConvert.DeserializeObject<BitGetResponse<FuturesBalanceResponseItem>>(e.Data);
                                            handler.FuturesBalanceMessageHandler?.Invoke(futuresBalanceResponse);
                                            break;
                                        case BitGetProductType.MARGINCROSS:
                                            var marginCrossBalanceResponse = JsonConvert.DeserializeObject<BitGetResponse<MarginCrossBalanceResponseItem>>(e.Data);
                                            handler.MarginCrossBalanceMessageHandler?.Invoke(marginCrossBalanceResponse);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        // Snapshot frames cover balances, the Books5 book, positions, orders and
                        // trigger orders. Position frames go to a single handler whatever their
                        // instrument type.
                        case BitGetMessageAction.SNAPSHOT:
                            switch (jsonRes.Arguments.Channel)
                            {
                                case BitGetWebSocketChannel.Account:
                                    switch (jsonRes.Arguments.InstType)
                                    {
                                        case BitGetProductType.SPOT:
                                            var spotBalanceResponse = JsonConvert.DeserializeObject<BitGetResponse<SpotBalanceResponseItem>>(e.Data);
                                            handler.SpotBalanceMessageHandler?.Invoke(spotBalanceResponse);
                                            break;
                                        case BitGetProductType.USDTFUTURES:
                                            var futuresBalanceResponse = JsonConvert.DeserializeObject<BitGetResponse<FuturesBalanceResponseItem>>(e.Data);
                                            handler.FuturesBalanceMessageHandler?.Invoke(futuresBalanceResponse);
                                            break;
                                        case BitGetProductType.MARGINCROSS:
                                            var marginCrossBalanceResponse = JsonConvert.DeserializeObject<BitGetResponse<MarginCrossBalanceResponseItem>>(e.Data);
                                            handler.MarginCrossBalanceMessageHandler?.Invoke(marginCrossBalanceResponse);
                                            break;
                                    }
                                    break;
                                case BitGetWebSocketChannel.Books5:
                                    var snapshotResponse = JsonConvert.DeserializeObject<BitGetResponse<DepthResponse>>(e.Data);
                                    handler.SnapshotMessageHandler?.Invoke(snapshotResponse);
                                    break;
                                case BitGetWebSocketChannel.Position:
                                    var positionsResponse = JsonConvert.DeserializeObject<BitGetResponse<PositionsResponseItem>>(e.Data);
                                    handler.PositionsMessageHandler?.Invoke(positionsResponse);
                                    break;
                                case BitGetWebSocketChannel.Order:
                                    switch (jsonRes.Arguments.InstType)
                                    {
                                        case BitGetProductType.SPOT:
                                            var spotOrderResponse = JsonConvert.DeserializeObject<BitGetResponse<SpotOrderResponseItem>>(e.Data);
                                            handler.SpotOrdersMessageHandler?.Invoke(spotOrderResponse);
                                            break;
                                        case BitGetProductType.USDTFUTURES:
                                            var futuresOrderResponse = JsonConvert.DeserializeObject<BitGetResponse<FuturesOrderResponseItem>>(e.Data);
                                            handler.FuturesOrdersMessageHandler?.Invoke(futuresOrderResponse);
                                            break;
                                        case BitGetProductType.MARGINCROSS:
                                            var marginCrossOrderResponse = JsonConvert.DeserializeObject<BitGetResponse<MarginCrossOrderResponseItem>>(e.Data);
                                            handler.MarginCrossOrdersMessageHandler?.Invoke(marginCrossOrderResponse);
                                            break;

                                    }
                                    break;
                                case BitGetWebSocketChannel.PriceTriggerOrder:
                                    // Only spot and USDT-futures trigger orders are routed here.
                                    // Cross-margin trigger frames arrive on their own channel,
                                    // which is handled further down.
                                    switch (jsonRes.Arguments.InstType)
                                    {
                                        case BitGetProductType.SPOT:
                                            var spotOrderResponse = JsonConvert.DeserializeObject<BitGetResponse<SpotPriceTriggeredOrderResponseItem>>(e.Data);
                                            handler.SpotPriceTriggeredOrdersMessageHandler?.Invoke(spotOrderResponse);
                                            break;
                                        case BitGetProductType.USDTFUTURES:
                                            var futuresOrderResponse = JsonConvert.DeserializeObject<BitGetResponse<FuturesPriceTriggeredOrderResponseItem>>(e.Data);
                                            handler.FuturesPriceTriggeredOrdersMessageHandler?.Invoke(futuresOrderResponse);
                                            break;
                                    }
                                    break;
                                // Raw cross-margin order frames are also echoed to the console
                                // before they are deserialized.
                                case BitGetWebSocketChannel.StandardOrder:
                                    if (jsonRes.Arguments.InstType == BitGetProductType.MARGINCROSS)
                                    {
                                        Console.WriteLine(e.Data);
                                        var marginCrossOrderResponse = JsonConvert.DeserializeObject<BitGetResponse<MarginCrossOrderResponseItem>>(e.Data);
                                        handler.MarginCrossOrdersMessageHandler?.Invoke(marginCrossOrderResponse);
                                    }
                                    break;
                                case BitGetWebSocketChannel.PriceTriggerOrderResponse:
                                    if (jsonRes.Arguments.InstType == BitGetProductType.MARGINCROSS)
                                    {
                                        var marginCrossOrderResponse = JsonConvert.DeserializeObject<BitGetResponse<MarginCrossBalanceResponseItem>>(e.Data);
                                        handler.MarginCrossBalanceMessageHandler?.Invoke(marginCrossOrderResponse);
                                    }
                                    break;
                            }
                            break;
                    }
                }
            };
            // Each error notifies the status handler and schedules one retry, which uses up one
            // unit of the shared budget.
            webSocket.OnError += (sender, e) =>
            {
                LogController.Print($"Error from websocket {webSocket.Id}: {e.Message}");
                handler.ConnectionStatusHandler?.Invoke(new BitGetConnectionStatusResponse { Status = WebsocketConnectionStatus.ERROR, SymbolInfo = symbolInfo, Message = "ERROR" });
                StopPing();
                TryReconnect(webSocket, onConnectionOpened);
            };
            webSocket.OnClose += (sender, e) =>
            {
                LogController.Print($"Websocket {webSocket.Id} closed with error {e.Reason}");
                // A CLOSED status is reported even when the close was intentional. Only the
                // reconnect below depends on whether the socket is still registered.
                handler.ConnectionStatusHandler?.Invoke(new BitGetConnectionStatusResponse { Status = WebsocketConnectionStatus.CLOSED, SymbolInfo = symbolInfo, Message = "CLOSED" });
                StopPing();
                // A socket that CloseWebSocketInstance removed was closed on purpose and stays closed.
                if (ActiveWebSockets.ContainsKey(webSocket.Id))
                {
                    TryReconnect(webSocket, onConnectionOpened);
                }
            };

            // Replaces the library's default log output. Only Error-level entries, or messages
            // containing the connection text, are forwarded to LogController; all others are
            // discarded.
            webSocket.Log.Output = (data, output) =>
            {
                if (data.Level == WebSocketSharp.LogLevel.Error || data.Message.Contains("WebSocket connection"))
                {
                    LogController.Print($"Error on websocket with message {data.Message}");
                }
            };
            // The socket is added to AllSockets either way. CloseWebSocketInstance later removes
            // it only from ActiveWebSockets.
            if (!ActiveWebSockets.ContainsKey(webSocket.Id))
            {
                ActiveWebSockets.Add(webSocket.Id, webSocket);
            }
            AllSockets.Add(webSocket);

            // Set before Connect so that the handshake uses the protocol set taken from the base
            // class.
            webSocket.SslConfiguration.EnabledSslProtocols = SupportedProtocols;

            try
            {
                webSocket.Connect();
                // Runs only after Connect returns without throwing. After a failed connect, a
                // later successful retry in TryReconnect runs this same callback, which resends
                // the subscriptions.
                onConnectionOpened?.Invoke(webSocket.Id);
            }
            catch (Exception e)
            {
                LogController.Print($"Error while connecting to websocket {e.Message}");
                TryReconnect(webSocket, onConnectionOpened);
            }

            return webSocket.Id;
        }
        /// <summary>
        /// Sends one JSON request over the socket registered under websocketId. On the
        /// unauthenticated path, params[0] becomes InstrumentType and params[1] becomes Coin for
        /// Account or AccountCrossed and InstrumentId otherwise, so both entries are required. On
        /// the authenticated path, channelName is ignored and params[0] and params[1] become the
        /// timestamp and signature of a LOGIN frame.
        /// </summary>
        public void Subscribe(Guid websocketId, string channelName, List<string> @params, bool isAuthenticated = false)
        {
            var websocket = ActiveWebSockets[websocketId];
            if (!isAuthenticated)
            {
                var request = new BitGetWebSocketRequest<Argument>
                {
                    Operation = BitGetMessageOperation.SUBSCRIBE,
                    Arguments = new List<Argument> { new Argument {
                            InstrumentType = @params[0], Channel = channelName, InstrumentId = channelName != BitGetWebSocketChannel.AccountCrossed && channelName != BitGetWebSocketChannel.Account ? @params[1] : null,
                            Coin = (channelName == BitGetWebSocketChannel.AccountCrossed || channelName == BitGetWebSocketChannel.Account) ? @params[1] : null }
                    }
                };
                websocket.Send(JsonConvert.SerializeObject(request));
            }
            else
            {
                var authRequest = new BitGetWebSocketRequest<AuthenticationPayload>
                {
                    Operation = BitGetMessageOperation.LOGIN,
                    Arguments = new List<AuthenticationPayload> { new AuthenticationPayload { ApiKey = _apiKey, Passphrase = _apiPassphrase, Timestamp = @params[0], Signature = @params[1] } }
                };
                websocket.Send(JsonConvert.SerializeObject(authRequest));
            }
        }
        /// <summary>
        /// Sends the text frame ping every 30 s while the socket is alive. A failed send is logged
        /// and the timer keeps running.
        /// </summary>
        private void StartPing(BitGetWebSocket webSocket)
        {
            // TotalMilliseconds turns the 30-second TimeSpan into the 30000 ms interval that this
            // Timer constructor expects.
            _keepAliveTimer = new Timer(TimeSpan.FromSeconds(KeepAliveTimerSecs).TotalMilliseconds);
            _keepAliveTimer.Elapsed += (sender, e) =>
            {
                if (webSocket != null && webSocket.IsAlive)
                {
                    try
                    {
                        webSocket.Send("ping");
                    }
                    catch (Exception ex)
                    {
                        LogController.Print($"Error sending ping: {ex.Message}");
                    }
                }
            };
            _keepAliveTimer.Start();
        }
        private void StopPing()
        {
        }
        /// <summary>
        /// Removes the socket from ActiveWebSockets and, unless called after a failure, closes it
        /// normally; a removed socket is not reconnected. Throws for an id that is not registered,
        /// so a second call with the same id fails.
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
                throw new Exception($"Websocket with id {id} not found in active websockets.");
            }
        }
        /// <summary>
        /// Schedules at most one retry per call, after ReconnectionDelayMs. Trace: the first
        /// failure sets the count to 1 and retries after 1 s. If that Connect throws, the count is
        /// still below 3 and nothing more happens until another error or close event calls in. When
        /// a retry fails with the count at 3, or a call arrives with the count already at 3, the
        /// socket is removed from ActiveWebSockets without a normal close, which also keeps OnClose
        /// from retrying.
        /// </summary>
        private void TryReconnect(BitGetWebSocket webSocket, Action<Guid> onConnected)
        {
            if (_reconnectionAttempts < MaxReconnectionAttempts)
            {
                _reconnectionAttempts += 1;
                LogController.Print($"Reconnection attempt #{_reconnectionAttempts} of {MaxReconnectionAttempts}...");
                Task.Delay(ReconnectionDelayMs).ContinueWith(_ =>
                {
                    try
                    {

                        // A socket that is already alive is left as it is, and the callback is not
                        // run again.
                        if (!webSocket.IsAlive)
                        {
                            webSocket.Connect();
                            // Reruns the same OnConnected callback, which resends the login and
                            // subscription frames over the new connection.
                            onConnected.Invoke(webSocket.Id);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogController.Print($"Reconnection attempt  #{_reconnectionAttempts} failed: {ex.Message}");
                        if (_reconnectionAttempts >= MaxReconnectionAttempts)
                        {
                            LogController.Print($"Terminating connection...");
                            CloseWebSocketInstance(webSocket.Id, true);
                        }
                    }
                });
            }
            else
            {
                LogController.Print($"Max reconnection count reached, terminating connection...");
                CloseWebSocketInstance(webSocket.Id, true);
            }
        }
    }
}
