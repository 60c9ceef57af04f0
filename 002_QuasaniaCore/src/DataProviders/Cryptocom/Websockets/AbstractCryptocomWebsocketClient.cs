/*
 * Opens WebSocketSharp connections to the exchange's public and private streams and keeps track of
 * each one by its Guid Id. The public Connect methods each build a channel name or an auth step
 * and pass it to ConnectWithHandlers. That method creates the socket, wires its open, message,
 * error, close and log events, and registers it in ActiveWebSockets and AllSockets. It then
 * connects and runs the per-socket action once. Incoming frames go through HandleMessage, which
 * answers heartbeats and turns subscription data into typed responses for the callbacks in
 * UserDataWebSocketMessages. Errors, abnormal closes and failed connects all go to
 * CheckWSConnection, which uses one retryCount shared by every socket of this instance.
 */
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading.Tasks;
using System.Timers;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Cryptocom.Models;
using Quasania.Core.DataProviders.Cryptocom.Models.Shared;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSocket.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response;
using Quasania.Core.DataProviders.Utility;
using Quasania.Core.Helpers;
using WebSocketSharp.Server;
using WebSocketSharp;
using Timer = System.Timers.Timer;

namespace Quasania.Core.DataProviders.Cryptocom.Websockets
{
    public class AbstractCryptocomWebSocketClient
    {
        // websockets are created by subscription, to the name of the channel we subscribed to
        protected Dictionary<Guid, CryptocomWebSocket> ActiveWebSockets;
        /// <summary>
        /// Every socket ever created is appended here. Unlike ActiveWebSockets, nothing in this
        /// class removes entries, so closed sockets stay in this list.
        /// </summary>
        protected List<CryptocomWebSocket> AllSockets;

        /// <summary>
        /// Source of the private-stream auth payload in CreatePrivateWebSocket, and the target of
        /// the unsubscribe and resubscribe calls in AutoReconnect.
        /// </summary>
        protected readonly CryptocomClient CryptocomClient;

        // key is symbol name
        protected Dictionary<string, Guid> SpotWebSockets;
        protected Dictionary<string, Guid> PerpWebSockets;

        protected Guid PrivateWebSocket;

        Timer timer;

        /// <summary>
        /// Cryptocom protocol for websocket is TLS.
        /// </summary>
        protected SslProtocols SupportedProtocols => supportedProtocols;
        /// <summary>
        /// Read once per instance and copied into each socket's SslConfiguration before Connect in
        /// ConnectWithHandlers.
        /// </summary>
        private readonly SslProtocols supportedProtocols = Constants.GetSecureProtocol();


        /// <summary>
        /// All socket maps start empty, and the constructor does not check cryptocomClient. A null
        /// client only fails later, when a method dereferences CryptocomClient.
        /// </summary>
        public AbstractCryptocomWebSocketClient(CryptocomClient cryptocomClient)
        {
            CryptocomClient = cryptocomClient;
            ActiveWebSockets = new Dictionary<Guid, CryptocomWebSocket>();
            AllSockets = new List<CryptocomWebSocket>();
            SpotWebSockets = new Dictionary<string, Guid>();
            PerpWebSockets = new Dictionary<string, Guid>();
        }

        private const string Snapshot = "SNAPSHOT";
        private const string SnapshotAndUpdate = "SNAPSHOT_AND_UPDATE";
        private const int SubscribeDelay = 500;
        private const int DefaultLevel = 10;

        //websocket auto-reconnect after WS error
        private int retryCount;
        /// <summary>
        /// Limit for retryCount. Three reconnect attempts are scheduled, and the fourth trigger
        /// closes the socket instead.
        /// </summary>
        private const int maxRetry = 3;
        /// <summary>
        /// Delay in milliseconds before each scheduled reconnect attempt.
        /// </summary>
        private const int retryInterval = 1000;
        /// <summary>
        /// Each error, abnormal close or failed connect either schedules one delayed reconnect or
        /// gives up. Worked example with retryCount at 0: calls one to three raise it to 1, 2 and
        /// 3, and each schedules an attempt after 1000 ms. The fourth call sees 3 &gt;= 3 and
        /// closes the socket. The counter belongs to the instance, not to the socket, and any
        /// socket's OnOpen resets it to 0. So failures on several sockets use up the same budget.
        /// </summary>
        private void CheckWSConnection(CryptocomWebSocket ws, Action<Guid> socketAction)
        {
            if (this.retryCount >= maxRetry)
            {
                LogController.Print($@"Retry_connection_exceed_{maxRetry}_times");
                // CloseWebSocketInstance throws when the id is no longer in ActiveWebSockets, for
                // example after an earlier close.
                this.CloseWebSocketInstance(ws.Id);
                return;
            }

            this.retryCount++;
            LogController.Print($@"Retry_connection_{this.retryCount}/{maxRetry}");

            // The method returns at once. The attempt runs later on a thread-pool continuation,
            // not on the event thread that reported the failure.
            Task.Delay(retryInterval).ContinueWith(task =>
            {
                try
                {
                    // A socket that is already alive again is left as is, and its socketAction is
                    // not run a second time.
                    if (!ws.IsAlive)
                    {
                        ws.Connect();
                        // The per-socket action is re-run after a successful reconnect, so channel
                        // subscriptions, or auth plus subscriptions on the private stream, are
                        // sent again on the new connection.
                        socketAction(ws.Id);
                    }
                }
                catch (Exception ex)
                {
                    var msg = $@"Retry_connection_n_{this.retryCount}_{ex.Message}";
                    LogController.Print(msg);

                    // Below the limit, this catch logs the failure and schedules nothing further
                    // itself. Any further retry depends on the socket raising OnError or OnClose
                    // again.
                    if (this.retryCount >= maxRetry)
                    {
                        LogController.Print($@"Retry_connection_exceed_{maxRetry}_times");
                        this.CloseWebSocketInstance(ws.Id);
                    }
                }
            });
        }
        /// <summary>
        /// Connects to the private stream and returns the socket id. CreatePrivateWebSocket runs
        /// after the first connect and after every reconnect. The body contains no await, so all
        /// its work, including the blocking Connect, runs before the task is returned.
        /// </summary>
        public async Task<Guid> ConnectToUserDataWebSocket(UserDataWebSocketMessages messageEventHandler, bool isTestMode)
        {
            // Create and return instance of websocket, will get user data by producing needed tokens.
            Guard.AgainstNull(CryptocomClient, "api_client_is_null");

            Action<Guid> action = CreatePrivateWebSocket;
            var ws = ConnectWithHandlers(
                CryptocomEndpoints.WebSocket.GetPrivateStream(isTestMode).Uri,
                messageEventHandler,
                action
            );
            return ws;
        }

        /// <summary>
        /// Builds the candlestick channel from the interval's description and the symbol as given.
        /// For symbol "BTC_USDT" the channel is "candlestick.&lt;interval
        /// description&gt;.BTC_USDT". Only KlineMessageHandler is set, so no connection status
        /// events are delivered for this socket.
        /// </summary>
        public Guid ConnectToKlineWebSocket(
            WebSocketMessageHandler<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomTradeResponseItem>>> messageEventHandler,
            CryptocomMarketType mt,
            string symbol,
            bool isTestMode, KlineInterval interval)
        {
            Guard.AgainstNullOrEmpty(symbol, "symbol");

            var channelTopUrls = $"candlestick.{EnumHelper.Description(interval)}.{symbol}";
            Action<Guid> action = websocketId =>
            {
                // Blocks whichever thread runs the action, either the connecting caller or the
                // reconnect continuation, for 500 ms before subscribing.
                System.Threading.Thread.Sleep(500);
                Subscribe(websocketId, new[] { channelTopUrls });
            };

            UserDataWebSocketMessages messages = new UserDataWebSocketMessages()
            {
                KlineMessageHandler = messageEventHandler,
            };
            var ws = ConnectWithHandlers(CryptocomEndpoints.WebSocket.GetPublicStream(mt, isTestMode).Uri, messages, action);
            LogController.Print($@"KlineWebsocket_{ws}");
            return ws;
        }


        /// <summary>
        /// The symbol is upper-cased here, unlike the kline and trade channels. For "btc_usdt" and
        /// level 10 the channel is "book.BTC_USDT.10". The caller's handler object is used whole,
        /// so its status, snapshot and update callbacks all receive events.
        /// </summary>
        public Guid ConnectToDepthWebSocket(
            UserDataWebSocketMessages messageEventHandler,
            CryptocomMarketType mt,
            string symbol, bool isTestMode, int level)
        {
            Guard.AgainstNullOrEmpty(symbol, "symbol");
            var channelTopUrls = $"book.{symbol.ToUpper()}.{level}";
            Action<Guid> action = websocketId =>
            {
                // The book subscription type and the update frequency of 100 travel in the request
                // Params, and only this caller sets them.
                Subscribe(websocketId, new[] { channelTopUrls }, bookSubscriptionType: "SNAPSHOT_AND_UPDATE", bookSubscriptionFrequency: 100);
            };
            var ws = ConnectWithHandlers(CryptocomEndpoints.WebSocket.GetPublicStream(mt, isTestMode).Uri,
                messageEventHandler, action);
            LogController.Print($@"DepthWebsocket_{ws}");
            return ws;
        }

        /// <summary>
        /// symbolInfo is dereferenced without a null check, and it is not passed on to
        /// ConnectWithHandlers. Status events from this socket therefore carry a null SymbolInfo.
        /// </summary>
        public Guid ConnectToTradesWebSocket(
            WebSocketMessageHandler<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomTradeResponseItem>>> messageEventHandler,
            CryptocomMarketType mt,
            SymbolInfo symbolInfo,
            bool isTestMode)
        {
            Guard.AgainstNullOrEmpty(symbolInfo.Symbol, "symbol");

            var channelTopUrls = $@"trade.{symbolInfo.Symbol}";
            Action<Guid> action = websocketId => Subscribe(websocketId, new[] { channelTopUrls });
            UserDataWebSocketMessages messages = new UserDataWebSocketMessages()
            {
                TradeMessageHandler = messageEventHandler,
            };
            var ws = ConnectWithHandlers(CryptocomEndpoints.WebSocket.GetPublicStream(mt, isTestMode).Uri, messages, action);
            LogController.Print($@"TradesWebsocket_{ws}");
            return ws;
        }



        /// <summary>
        /// Shared by all Connect methods. The returned Guid is the key used later by Subscribe,
        /// Auth, IsAlive and CloseWebSocketInstance. symbolInfo is only copied into status events,
        /// and no caller shown here passes it.
        /// </summary>
        private Guid ConnectWithHandlers(Uri webSocketEndpoint, UserDataWebSocketMessages messageEventHandler, Action<Guid> socketAction, SymbolInfo symbolInfo = null)
        {

            CryptocomWebSocket ws = new CryptocomWebSocket(webSocketEndpoint.AbsoluteUri);

            ws.Log.Level = LogLevel.Trace;
            ws.OnOpen += (sender, e) =>
            {
                // Any successful open resets the shared retry budget, not just the count for this
                // socket.
                retryCount = 0;
                LogController.Print(
                    $@"[Websocket_Open_{ws.Id}]");
                // send status event back
                messageEventHandler.ConnectionStatusHandler?.Invoke(new CryptocomConnectionStatusResponse()
                {
                    Status = WebsocketConnectionStatus.OPEN,
                    SymbolInfo = symbolInfo,
                    Message = "Websocket opened",
                });
            };
            // Every frame is parsed on the socket's event thread. ws.Send is passed in so
            // heartbeat replies go back on the same socket that received them.
            ws.OnMessage += (sender, e) => HandleMessage(e.Data, messageEventHandler, ws.Send);

            // example https://github.com/sta/websocket-sharp/blob/master/Example3/Chat.cs
            ws.OnError += (sender, e) =>
            {
                LogController.Print($"[Websocket_error_{ws.Id}_]" + e.Message);
                // send status event back
                messageEventHandler.ConnectionStatusHandler?.Invoke(new CryptocomConnectionStatusResponse()
                {
                    Status = WebsocketConnectionStatus.CLOSED,
                    SymbolInfo = symbolInfo,
                    Message = "Websocket closed with error",
                });

                // An error is reported as CLOSED and always enters the retry path, whatever the
                // close code turns out to be.
                CheckWSConnection(ws, socketAction);
            };

            ws.OnClose += (sender, e) =>
            {
                // Every close is reported as FAILED, including the Normal close issued by
                // CloseWebSocketInstance.
                LogController.Print($@"[Websocket_close_{ws.Id}_status_]" + e.Reason + $@"_code_{e.Code}");
                // send status event back
                messageEventHandler.ConnectionStatusHandler?.Invoke(new CryptocomConnectionStatusResponse()
                {
                    Status = WebsocketConnectionStatus.FAILED,
                    SymbolInfo = symbolInfo,
                    Message = "Websocket failed",
                });

                // Reason for reconnect from me
                if (e.Code != (ushort)CloseStatusCode.Normal)
                {
                    // CloseWebSocketInstance closes with CloseStatusCode.Normal, so a deliberate
                    // close skips this retry. A close with any other code, such as a dropped
                    // connection, retries.
                    CheckWSConnection(ws, socketAction);
                }
            };

            // Routes the library's trace log to LogController, except Info lines containing
            // "ing..", which are dropped.
            ws.Log.Output = (data, _) =>
            {
                // Heartbeat message aren't reported, but pong is. Don't ask why...
                if (data.Level == LogLevel.Info && data.Message.Contains("ing..")) return;

                LogController.Print($@"[Websocket_log_output]" + data.Message);
            };

            // The Id is only added when absent, while AllSockets gets the socket unconditionally.
            if (ActiveWebSockets.ContainsKey(ws.Id) == false)
            {
                ActiveWebSockets.Add(ws.Id, ws);
            }
            AllSockets.Add(ws);

            // Must be set before Connect, because the TLS handshake happens during Connect.
            ws.SslConfiguration.EnabledSslProtocols = SupportedProtocols;
            try
            {
                // WebSocketSharp's Connect is synchronous, so this call blocks until the handshake
                // succeeds or fails.
                ws.Connect();

                // event happens once upon connection.
                socketAction?.Invoke(ws.Id);
            }
            catch (Exception e)
            {
                LogController.Print(
                    "Websocket error in connection to url."
                    + e.Message);

                // A failed first connect uses the same shared retry budget as runtime errors.
                CheckWSConnection(ws, socketAction);
            }

            // The id is returned even when the connection failed. The socket stays in
            // ActiveWebSockets unless the retry limit closes it.
            return ws.Id;

        }

        /// <summary>
        /// Reads one frame of a socket: a heartbeat is answered through send, subscription data goes
        /// to the handler of its channel.
        /// </summary>
        protected virtual void HandleMessage(string data, UserDataWebSocketMessages messageEventHandler, Action<string> send)
        {
            // The first parse only reads Method and Id. Frames without a method fall through and
            // reach no handler.
            var response = JsonConvert.DeserializeObject<CryptocomResponse<dynamic>>(data);

            // ---- methods
            if (!string.IsNullOrEmpty(response.Method))
            {
                switch (response.Method)
                {
                    // https://exchange-docs.crypto.com/derivatives_v1/index.html#public-heartbeat
                    case CryptocomWebSocketMethods.Heartbeat:
                        // The reply echoes the heartbeat's Id and adds the current Unix time in
                        // milliseconds as the nonce.
                        var message = new WebsocketRequestPayload
                        {
                            Id = response.Id,
                            Method = CryptocomWebSocketMethods.RespondHeartbeat,
                            Nonce = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                        };

                        send(JsonConvert.SerializeObject(message));
                        return;
                    // https://exchange-docs.crypto.com/spot/index.html#public-subscribe
                    case CryptocomWebSocketMethods.Subscribe:
                        // book = Depth, candlestick = Kline
                        var klineResult = JsonConvert.DeserializeObject<CryptocomResponse<CryptocomInstrumentResultBase<object>>>(data);
                        // A subscribe frame with no result object reaches no handler.
                        if (klineResult.Result == null)
                        {
                            break;
                        }
                        switch (klineResult.Result.Channel)
                        {
                            case ReturnEventType.Trade:
                                var tradeEvent =
                                    JsonConvert.DeserializeObject<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomTradeResponseItem>>>(data);

                                messageEventHandler.TradeMessageHandler?.Invoke(tradeEvent);
                                break; // End-Trade
                            case ReturnEventType.Book:

                                // https://exchange-docs.crypto.com/spot/index.html#book-instrument_name-depth
                                var bookSnapshotEvent =
                                    JsonConvert.DeserializeObject<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomBookSnapshotResponse>>>(data);

                                messageEventHandler.BookSnapshotMessageHandler?.Invoke(bookSnapshotEvent);
                                break; // Depth-Trade

                            // https://exchange-docs.crypto.com/spot/index.html#book-instrument_name-depth
                            case ReturnEventType.BookUpdate:

                                var bookUpdateEvent =
                                    JsonConvert.DeserializeObject<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomBookUpdateResponse>>>(data);

                                messageEventHandler.BookUpdateMessageHandler?.Invoke(bookUpdateEvent);
                                // Returning here has the same effect as break, because nothing
                                // runs after the outer switch.
                                return; // End-HandleBookUpdateEvent

                            // User Balance
                            // {"instrument_name":"user.balance@SPOT/PERP", "subscription":"user.balance","channel":"user.balance","data":[]}
                            case ReturnEventType.Balance:

                                var balanceEvent =
                                    JsonConvert.DeserializeObject<CryptocomResponse<CryptocomInstrumentResultBase<BalanceResponse>>>(data);

                                messageEventHandler.BalanceMessageHandler?.Invoke(balanceEvent);
                                break; // End-Balance
                            // User Balance
                            // {"instrument_name":"user.position_balance@XLM_USD_PERP", "subscription":"user.position_balance","channel":"user.position_balance","data":[]}
                            case ReturnEventType.Positions:

                                var balancePositionsEvent =
                                    JsonConvert.DeserializeObject<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomPositionResponse>>>(data);

                                messageEventHandler.PositionsMessageHandler?.Invoke(balancePositionsEvent);
                                break;

                            // User Orders
                            // {"instrument_name":"user.order", "subscription":"user.order","channel":"user.order","data":[]}
                            case ReturnEventType.Orders:

                                var orderResponse =
                                    JsonConvert.DeserializeObject<CryptocomResponse<CryptocomInstrumentResultBase<OpenOrder>>>(data);

                                messageEventHandler.OrdersMessageHandler?.Invoke(orderResponse);

                                break; // End-Orders
                            default:

                                // Channels that only contain the Orders name, rather than
                                // equalling it, still reach OrdersMessageHandler. Any other
                                // unknown channel is dropped silently.
                                var channel = klineResult.Result.Channel;
                                if (channel.Contains(ReturnEventType.Orders))
                                {
                                    var res =
                                        JsonConvert.DeserializeObject<CryptocomResponse<CryptocomInstrumentResultBase<OpenOrder>>>(data);

                                    messageEventHandler.OrdersMessageHandler?.Invoke(res);

                                }
                                break;
                        }

                        break; // End-Subscribe

                    // Heartbeat
                    case "public/respond-heartbeat":
                        // Heartbeat acknowledgements and any other method names need no action.
                        break;
                }
            }
        }

        private void RetryConnection()
        {
        }

        private void AutoReconnect(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Market data sockets are torn down before they are re-created, so the old and new
                // sockets do not both stay subscribed. Only QuasaniaException is caught. Any other
                // exception escapes the timer callback.
                CryptocomClient.UnsubcribeMarketDataWebSockets();
                LogController.Print("RunAutoReconnectSockets_Start");
                CryptocomClient.SubcribeMarketDataWebSockets();
                LogController.Print("RunAutoReconnectSockets_End");
            }
            catch (QuasaniaException ex)
            {
                // ErrorDetails is appended only when present. Other exception types are not caught
                // here, as the comment above notes.
                LogController.Print(
                    $"{ex.Message}{Environment.NewLine}{ex.ErrorDetails?.ToString()}");
            }
        }

        /// <summary>
        /// The entry is removed before the close, so a second call with the same id throws. With
        /// fromError set, the socket is only removed from ActiveWebSockets and is not closed.
        /// Otherwise it closes with Normal, so OnClose reports FAILED but starts no retry.
        /// </summary>
        public void CloseWebSocketInstance(Guid id, bool fromError = false)
        {
            if (ActiveWebSockets.ContainsKey(id))
            {
                var ws = ActiveWebSockets[id];

                ActiveWebSockets.Remove(id);
                if (!fromError)
                {
                    ws.Close(CloseStatusCode.Normal);
                }
            }
            else
            {
                throw new Exception("Provided endpoint is not a valid websocket" + id.ToString());
            }
        }

        /// <summary>
        /// Sends the serialized auth payload as is. An id missing from ActiveWebSockets makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        public void Auth(Guid websocketId, WebsocketPrivateRequestPayload payload)
        {
            ActiveWebSockets[websocketId].Send(JsonConvert.SerializeObject(payload));
        }

        /// <summary>
        /// Every channel in commands goes into one request, whose Id is always 1. An empty array,
        /// or a null or empty first entry, sends nothing. With sendNonce false the nonce is null,
        /// and book fields stay null unless the depth caller sets them.
        /// </summary>
        public void Subscribe(Guid websocketId, string[] commands, bool sendNonce = true, string bookSubscriptionType = null, int? bookSubscriptionFrequency = null)
        {
            var socket = ActiveWebSockets[websocketId];
            if (commands.Any() && !string.IsNullOrEmpty(commands[0]))
            {
                var message = new WebsocketRequestPayload
                {
                    Id = 1,
                    Method = CryptocomWebSocketCommands.Subscribe,
                    Params = new WebsocketRequestPayloadParams
                    {
                        Channels = new List<string>(commands),
                        BookSubscriptionType = bookSubscriptionType,
                        BookUpdateFrequency = bookSubscriptionFrequency
                    },
                    Nonce = sendNonce ? DateTimeOffset.Now.ToUnixTimeMilliseconds() : null,
                };

                socket.Send(JsonConvert.SerializeObject(message));
            }
        }

        /// <summary>
        /// An unknown or already-closed id throws instead of returning false.
        /// </summary>
        public bool IsAlive(Guid id)
        {
            if (ActiveWebSockets.ContainsKey(id))
            {
                return ActiveWebSockets[id].IsAlive;
            }
            throw new Exception("Provided endpoint is not a valid websocket" + id.ToString());
        }

        /// <summary>
        /// Closes without passing a Normal status and leaves the entry in ActiveWebSockets. Unless
        /// the close reports Normal, OnClose therefore starts the retry path with the same id.
        /// </summary>
        public void TestDisconnect(Guid socketId)
        {
            if (ActiveWebSockets.TryGetValue(socketId, out CryptocomWebSocket webSocket))
            {
                webSocket.Close();
            }
        }

        /// <summary>
        /// Auth must go out before the subscription on the same socket, because the user channels
        /// belong to the private stream. All four user channels are requested in one message. This
        /// runs again after each reconnect, so a fresh payload is fetched every time.
        /// </summary>
        private void CreatePrivateWebSocket(Guid id)
        {
            var payload = CryptocomClient.GetWebSocketPayload();
            Auth(id, payload);

            Subscribe(id, new[] { CryptocomWebSocketCommands.SubscribeUserBalance, CryptocomWebSocketCommands.SubscribeUserPositionBalance, CryptocomWebSocketCommands.SubscribeUserOrder, CryptocomWebSocketCommands.SubscribeUserTrade }, sendNonce: true);
        }
    }
}
