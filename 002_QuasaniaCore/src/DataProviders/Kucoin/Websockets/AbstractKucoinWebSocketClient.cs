/*
 * Opens and maintains KuCoin WebSocket connections for public order-book and trade streams and for
 * private spot and futures account streams. It routes each incoming JSON message to the matching
 * handler on a UserDataWebSocketMessages object. The public Connect methods create an id and build
 * the stream URI from a token. They then call InitWebSocket, which wires up events and starts the
 * connection in the background, and right away send subscribe requests over the socket found in
 * ActiveWebSockets. Incoming text goes through HandleMessage, which picks a handler from the
 * upper-cased topic path, and binary pings are answered with pongs. A disconnect, other than a
 * normal close made through Stop, calls ReconnectWebSocket, which retries a limited number of
 * times per id before closing the socket through CloseWebSocketInstance; a successful reconnection
 * resets that count, reports Connected and restarts the shared ping timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Core.DataProviders.Kucoin.Websockets.Request;
using Quasania.Core.DataProviders.Utility;
using Websocket.Client;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Text;
using System.Security.Authentication;
using System.Net.WebSockets;
using System.Net;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.WebSockets
{
    /// <summary>
    /// Holds every socket it creates and, through ActiveWebSockets, the open ones keyed by their
    /// Guid. That same Guid is used in the stream URI, in subscribe request ids and in log lines.
    /// </summary>
    public class AbstractKucoinWebSocketClient
    {
        /// <summary>
        /// Only TLS 1.2, exposed read-only to derived classes through SupportedProtocols.
        /// </summary>
        private readonly SslProtocols _supportedProtocols = SslProtocols.Tls12;
        protected SslProtocols SupportedProtocols => _supportedProtocols;
        /// <summary>
        /// Open sockets by id. Auth, Subscribe, SubscribeIncrement and SubscribeOrderbook use its
        /// indexer, so they throw KeyNotFoundException for an id that was never added or was
        /// removed by CloseWebSocketInstance.
        /// </summary>
        protected Dictionary<Guid, KucoinWebSocket> ActiveWebSockets;
        /// <summary>
        /// Every socket created by InitWebSocket, in creation order. Only Add is called on it here,
        /// so closed sockets stay in this list.
        /// </summary>
        protected List<KucoinWebSocket> AllSockets;
        protected readonly KucoinClient KucoinClient;
        /// <summary>
        /// Reconnect attempts per socket id. An entry is created or reset to 0 only by
        /// ReconnectionHappened and is incremented by ReconnectWebSocket, so it counts consecutive
        /// failed attempts since the last good connection.
        /// </summary>
        Dictionary<Guid, int> _reconnectAttempts = new Dictionary<Guid, int>();
        /// <summary>
        /// One timer field for the whole client, not one per socket; StartPingTimer overwrites it
        /// and both StopPingTimer overloads stop whatever it currently holds.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Upper bound compared against _reconnectAttempts; the third retry is the last one
        /// scheduled.
        /// </summary>
        private const int MaxReconnectAttempts = 3;
        /// <summary>
        /// Pause before each reconnect attempt starts.
        /// </summary>
        private const int DelayTimeMilliseconds = 1000;

        /// <summary>
        /// KucoinClient is only checked for null, in ConnectToUserDataWebSocket; both socket
        /// collections start empty.
        /// </summary>
        public AbstractKucoinWebSocketClient(KucoinClient kucoinClient)
        {
            this.KucoinClient = kucoinClient;
            this.ActiveWebSockets = new Dictionary<Guid, KucoinWebSocket>();
            this.AllSockets = new List<KucoinWebSocket>();
        }

        /// <summary>
        /// Reverses all 16 bytes of the GUID, so applying it twice gives back the original id. This
        /// lets the spot and futures user-data sockets be paired, with either id derived from the
        /// other. For example, a GUID whose byte array ends in 0x01 maps to one whose byte array
        /// starts with 0x01.
        /// </summary>
        Guid ReverseGuid(Guid g)
        {
            byte[] bytes = g.ToByteArray();
            Array.Reverse(bytes);
            return new Guid(bytes);
        }

        /// <summary>
        /// Serializes the payload with Json.NET and sends it as a text frame on the socket with
        /// that id. The dictionary indexer throws KeyNotFoundException when the id is not active.
        /// </summary>
        public void Auth(Guid websocketId, WebsocketPrivateRequestPayload payload)
        {
            var ws = ActiveWebSockets[websocketId];
            var serializeObject = JsonConvert.SerializeObject(payload);
            ws.Send(serializeObject);
        }

        /// <summary>
        /// Creates the socket, wires its message, disconnect and reconnect streams, registers it,
        /// and starts connecting on a background task. It returns the id at once, before the
        /// connection is up, or Guid.Empty if setup itself throws. multiplier is only copied onto
        /// depth responses, and symbolInfo only goes into connection-status events.
        /// </summary>
        private Guid InitWebSocket(Uri uri, Guid id, UserDataWebSocketMessages userDataWebSocketMessages, 
                                double multiplier = 1, SymbolInfo symbolInfo = null, Action<Guid>? onReconnect = null)
        {
            try
            {
                // Local factory for the underlying ClientWebSocket, capturing uri from the
                // enclosing method. Each ClientWebSocket it builds carries User-Agent and
                // ApiVersion headers plus an ApiVersion cookie scoped to the URI's host.
                ClientWebSocket WebSocketClientCustomFactoryImpl()
                {
                    var factory = new ClientWebSocket();

                    factory.Options.SetRequestHeader("User-Agent", "Market Client");
                    factory.Options.SetRequestHeader("ApiVersion", "3");
                    factory.Options.Cookies = new CookieContainer();
                    factory.Options.Cookies.Add(new Cookie("ApiVersion", "3", "/", uri.Host));
                    return factory;
                }

                var websocket = new KucoinWebSocket(uri, id, WebSocketClientCustomFactoryImpl);
                // Both are 20 s: the Websocket.Client library reconnects when no message arrives
                // for 20 s, and waits 20 s before reconnecting after a connection error.
                websocket.ReconnectTimeout = TimeSpan.FromSeconds(20);
                websocket.ErrorReconnectTimeout = TimeSpan.FromSeconds(20);
                // Text frames go to HandleMessage. Binary frames are only checked for a ping, and
                // any other binary frame is dropped. Exceptions are caught and logged here rather
                // than escaping into the observable.
                websocket.MessageReceived.Subscribe(msg =>
                {
                    try
                    {
                        if (msg.MessageType == System.Net.WebSockets.WebSocketMessageType.Text)
                            HandleMessage(msg.Text, id, userDataWebSocketMessages, multiplier, symbolInfo);
                        else if (msg.MessageType == System.Net.WebSockets.WebSocketMessageType.Binary)
                        {
                            var text = Encoding.UTF8.GetString(msg.Binary);
                            if (text.Contains("\"type\":\"ping\""))
                            {
                                // Echoes the same JSON with only the type changed, so the server's
                                // id is kept: {"id":"1","type":"ping"} becomes
                                // {"id":"1","type":"pong"}. Only the exact spacing "type":"ping"
                                // matches.
                                var pongMessage = text.Replace("\"type\":\"ping\"", "\"type\":\"pong\"");
                                websocket.Send(pongMessage);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogController.Print($"Kucoin message error: {e.Message}");
                        return;
                    }
                });

                // Every disconnect is reported to ConnectionStatusHandler as Disconnected and
                // stops the shared ping timer. Only a ByUser disconnect with NormalClosure ends
                // here without a reconnect attempt; both CloseWebSocketInstance's normal path and
                // TestDisconnect stop sockets with that status.
                websocket.DisconnectionHappened.Subscribe(info =>
                {
                    LogController.Print($"WebSocket {id} disconnected: Type {info.Type} Close Status {info.CloseStatus}");
                    userDataWebSocketMessages.ConnectionStatusHandler?.Invoke(new KucoinConnectionStatusResponse()
                    {
                        Status = WebsocketConnectionStatus.Disconnected,
                        SymbolInfo = symbolInfo,
                        Message = $"Disconnect: {info.Type}",
                    });
                    StopPingTimer();
                    if (info.Type == DisconnectionType.ByUser && info.CloseStatus == WebSocketCloseStatus.NormalClosure)
                        return;

                    ReconnectWebSocket(websocket, id);
                });

                // Runs on each successful connection or reconnection. It resets this id's attempt
                // counter to 0, so MaxReconnectAttempts limits consecutive failures only. It then
                // reports Connected, starts a new 10-second ping timer and calls onReconnect.
                websocket.ReconnectionHappened.Subscribe(info =>
                {
                    if (_reconnectAttempts.ContainsKey(id))
                        _reconnectAttempts[id] = 0;
                    else
                        _reconnectAttempts.Add(id, 0);
                    
                    userDataWebSocketMessages.ConnectionStatusHandler?.Invoke(new KucoinConnectionStatusResponse()
                    {
                        Status = WebsocketConnectionStatus.Connected,
                        SymbolInfo =  symbolInfo,
                        Message = $"Connected"
                    });
                    StartPingTimer(websocket);
                    onReconnect?.Invoke(id);
                });

                // A repeated id keeps its first registered socket in the dictionary, while
                // AllSockets still records the new one.
                if (!ActiveWebSockets.ContainsKey(id))
                    ActiveWebSockets.Add(id, websocket);

                this.AllSockets.Add(websocket);

                // Start is raced against a 10-second delay. A timeout, a faulted start, or a
                // socket that is not running afterwards all go to ReconnectWebSocket. Because this
                // runs in the background, callers send their subscribe messages while the start
                // may still be in progress.
                Task.Run(async () =>
                {
                    try
                    {
                        LogController.Print($"WebSocket Client {id}. Connected");
                        var start = websocket.Start();
                        var delayTask = Task.Delay(TimeSpan.FromSeconds(10));
                        var firstCompletedTask = await Task.WhenAny(start, delayTask);
                        // When the delay wins, the start task is left running and not awaited; a
                        // reconnect is scheduled anyway.
                        if (firstCompletedTask == delayTask)
                        {
                            LogController.Print($"WebSocket Client {id}. Start Timeout");
                            _ = websocket.IsRunning;
                            this.ReconnectWebSocket(websocket, id);
                        }
                        else if (start.IsFaulted)
                        {
                            // Start's exception is an AggregateException; the inner message is
                            // logged, or "unknown" when there is none.
                            LogController.Print($"WebSocket Client {id}. Start IsFaulted: {start.Exception?.InnerException?.Message ?? "unknown"}");
                            this.ReconnectWebSocket(websocket, id);
                        }
                        else if (websocket.IsRunning)
                        {
                            // On success onReconnect is called here as well as from
                            // ReconnectionHappened, and the 22-second ping loop is launched
                            // without being awaited.
                            LogController.Print($"WebSocket Client {id} is Running");
                            onReconnect?.Invoke(id);
                            Task.Run(() => ConnectWebSocketAndMonitor(websocket, id));
                        }
                        else
                        {
                            LogController.Print($"WebSocket Client {id} is not running. Attempting to close and reinitialize.");
                            this.ReconnectWebSocket(websocket, id);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception in the start sequence, including from onReconnect, ends in
                        // a reconnect attempt rather than escaping the background task.
                        LogController.Print($"WebSocket Client {id}. Error start : {ex.Message}");
                        this.ReconnectWebSocket(websocket, id);
                        return;
                    }
                });
                // Returned before the background start has finished, so the socket may not be
                // connected yet.
                return id;
            }
            catch (Exception e)
            {
                LogController.Print($"InitWebSocket Exception: {e.Message}");
                // Setup failed before the background start; the socket may or may not have been
                // registered by then.
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Deserializes the message into KucoinWebSocketResponse and routes it by topic; messages
        /// with no topic are ignored. Handlers are invoked with ?., so a handler left null on
        /// webSocketMessageType is skipped. Any error, including a topic too short to index, is
        /// logged and the message is dropped.
        /// </summary>
        private void HandleMessage(string message, Guid id, UserDataWebSocketMessages webSocketMessageType, 
                                    double multiplier, SymbolInfo symbolInfo)
        {
            try
            {
                var response = JsonConvert.DeserializeObject<KucoinWebSocketResponse>(message);
                if (!string.IsNullOrEmpty(response.Topic))
                {
                    // Upper-cased and split on '/', "/market/level2:BTC-USDT" gives ["", "MARKET",
                    // "LEVEL2:BTC-USDT"]. Element 1 picks the case, and element 2 split on ':'
                    // gives the channel name and the symbol.
                    var topicArr = response.Topic.ToUpper().Split('/');
                    if (topicArr.Any())
                    {
                        switch (topicArr[1])
                        {
                            // 'spot' balance channel, "/account/balance"
                            case "ACCOUNT":
                                // "/account/balance" gives channel ["BALANCE"] and goes to
                                // WalletSpotMessageHandler. Any other account channel goes to the
                                // trade handler, built from the generic response.
                                var channel = topicArr[2].Split(':');

                                if (channel[0] == "BALANCE")
                                {
                                    var balanceSpotResponse = JsonConvert.DeserializeObject<KucoinPrivateWebsocketResponse<KucoinSpotBalanceResponse>>(message);
                                    webSocketMessageType.WalletSpotMessageHandler?.Invoke(balanceSpotResponse);
                                    break;
                                }
                                else
                                {
                                    webSocketMessageType.TradeMessageHandler?.Invoke(new KucoinTradeResponse(response));
                                }
                                break;
                            // 'futures' balance channel
                            case "CONTRACTACCOUNT":
                                // "/contractAccount/wallet" gives ["WALLET"] and goes to
                                // WalletFutureMessageHandler; other contract-account channels go
                                // to the trade handler.
                                channel = topicArr[2].Split(':');

                                if (channel[0] == "WALLET")
                                {
                                    var balanceFutureResponse = JsonConvert.DeserializeObject<KucoinPrivateWebsocketResponse<KucoinFutureBalanceResponse>>(message);
                                    webSocketMessageType.WalletFutureMessageHandler?.Invoke(balanceFutureResponse);
                                    break;
                                }
                                else
                                {
                                    webSocketMessageType.TradeMessageHandler?.Invoke(new KucoinTradeResponse(response));
                                }
                                break;
                            // "/contract/positionAll"
                            case "CONTRACT":
                                // "/contract/positionAll" gives ["POSITIONALL"] and goes to
                                // PositionMessageHandler; anything else goes to the trade handler.
                                channel = topicArr[2].Split(':');
                                if (channel[0] == "POSITIONALL")
                                {
                                    var positionResponse = JsonConvert.DeserializeObject<KucoinPrivateWebsocketResponse<KucoinPositionResponse>>(message);
                                    webSocketMessageType.PositionMessageHandler?.Invoke(positionResponse);
                                    break;
                                }
                                else
                                {
                                    webSocketMessageType.TradeMessageHandler?.Invoke(new KucoinTradeResponse(response));
                                }
                                break;
                            case "CONTRACTMARKET":
                                // Futures market topics are level-2 book updates, stop orders and
                                // trade orders. Others, such as "MATCH" from Subscribe, go to
                                // TradeMessageHandler.
                                channel = topicArr[2].Split(':');
                                if (channel[0] == "LEVEL2")
                                {
                                    var depthResponse = JsonConvert.DeserializeObject<KucoinOrderBookResponse<KucoinIncrementOrderBookInfo>>(message);
                                    depthResponse.Category = KucoinMarketType.Future;
                                    // The symbol comes from the upper-cased topic, for example
                                    // "BTC-USDT", not from the original subscribe request.
                                    depthResponse.Symbol = channel[1];
                                    depthResponse.Multiplier = multiplier;
                                    webSocketMessageType.DepthMessageHandler?.Invoke(depthResponse);
                                    break;
                                }
                                else if (channel[0] == "ADVANCEDORDERS")
                                {
                                    var stopOrderResponse = JsonConvert.DeserializeObject<KucoinPrivateWebsocketResponse<StopOrderResponse>>(message);
                                    webSocketMessageType.StopOrdersMessageHandler?.Invoke(stopOrderResponse);
                                    break;
                                }
                                else if (channel[0] == "TRADEORDERS")
                                {
                                    var orderResponse = JsonConvert.DeserializeObject<KucoinPrivateWebsocketResponse<OrderWebsocketResponse>>(message);
                                    webSocketMessageType.OrdersMessageHandler?.Invoke(orderResponse);
                                    break;
                                }
                                else
                                {
                                    webSocketMessageType.TradeMessageHandler?.Invoke(new KucoinTradeResponse(response));
                                }
                                break;
                            // The spot book changes, "/market/level2:BTC-USDT", come as the level-2
                            // channel.
                            case "MARKET":
                            case "SPOTMARKET":
                                // Besides the order channels, "/spotmarket/match:BTC-USDT" from
                                // Subscribe and "/spotMarket/level2Depth5:BTC-USDT" from
                                // SubscribeOrderbook also land here. Neither is exactly LEVEL2, so
                                // both continue into case SPOT.
                                channel = topicArr[2].Split(':');
                                if (channel[0] == "LEVEL2")
                                {
                                    var depthResponse = JsonConvert.DeserializeObject<KucoinOrderBookResponse<KucoinIncrementOrderBookInfo>>(message);
                                    depthResponse.Category = KucoinMarketType.Spot;
                                    depthResponse.Symbol = channel[1];
                                    depthResponse.Multiplier = multiplier;
                                    webSocketMessageType.DepthMessageHandler?.Invoke(depthResponse);
                                    break;
                                }
                                else
                                {
                                    // The spot order channels ("/spotMarket/tradeOrders" and
                                    // "/spotMarket/advancedOrders") are routed with the spot case.
                                    goto case "SPOT";
                                }
                            case "SPOT":
                                channel = topicArr[2].Split(':');
                                // Only TRADEORDERS and ADVANCEDORDERS get typed responses; MATCH,
                                // LEVEL2DEPTH5 and any other channel reach TradeMessageHandler.
                                switch (channel[0])
                                {
                                    case "TRADEORDERS":
                                        var orderResponse = JsonConvert.DeserializeObject<KucoinPrivateWebsocketResponse<OrderWebsocketResponse>>(message);
                                        webSocketMessageType.OrdersMessageHandler?.Invoke(orderResponse);
                                        break;
                                    case "ADVANCEDORDERS":
                                        var stopOrderResponse = JsonConvert.DeserializeObject<KucoinPrivateWebsocketResponse<StopOrderResponse>>(message);
                                        webSocketMessageType.StopOrdersMessageHandler?.Invoke(stopOrderResponse);
                                        break;
                                    default:
                                        webSocketMessageType.TradeMessageHandler?.Invoke(new KucoinTradeResponse(response));
                                        break;
                                }
                                break;
                            // Topic groups not listed above are ignored without logging.
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Catches deserialization errors, null responses and out-of-range topic parts
                // alike; the message is lost but the socket keeps running.
                LogController.Print($"Kucoin Message error: {e.Message}");
            }
        }

        /// <summary>
        /// Sends a JSON ping every 22 s for as long as the socket reports running, with the current
        /// Unix time in milliseconds as its id. The loop ends when the socket stops or a send
        /// throws, and nothing here restarts it. After a reconnect, the timer from StartPingTimer
        /// does the pinging instead.
        /// </summary>
        private async Task ConnectWebSocketAndMonitor(WebsocketClient websocket, Guid id)
        {
            while (websocket.IsRunning)
            {
                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(22));
                    // Checked again after the delay, because the socket may have stopped during
                    // the 22 s wait.
                    if (websocket.IsRunning)
                    {
                        var payload = new PingRequest()
                        {
                            Id = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(),
                            Type = "ping"
                        };

                        var message = JsonConvert.SerializeObject(payload);
                        websocket.Send(message);
                    }
                }
                catch (Exception e)
                {
                    LogController.Print($"Kucoin. Ping error: {e.Message}");
                    break;
                }
            }
        }

        /// <summary>
        /// Reconnect Websocket
        /// </summary>
        /// <param name="websocket"></param>
        /// <param name="id"></param>
        private void ReconnectWebSocket(KucoinWebSocket websocket, Guid id)
        {
            // Retries only for an id that already has a counter below MaxReconnectAttempts; an id
            // with no counter or with a counter of 3 is closed at once as an error. For example, a
            // counter at 0 allows attempts 1, 2 and 3, each started after 1000 ms; the next call
            // closes the socket.
            if (_reconnectAttempts.ContainsKey(id) && _reconnectAttempts[id] < MaxReconnectAttempts)
            {
                _reconnectAttempts[id]++;
                LogController.Print($"ReconnectWebSocket ({_reconnectAttempts[id]} of {MaxReconnectAttempts}). Task start reconnect");

                // After the delay, Start is called only if the socket is not running, for example
                // when the library has not reconnected on its own in the meantime. A failed start
                // closes the socket only once the counter has reached the limit.
                Task.Delay(DelayTimeMilliseconds).ContinueWith(t =>
                {
                    try
                    {
                        if (!websocket.IsRunning)
                            Task.Run(async () =>
                            {
                                try
                                {
                                    await websocket.Start();
                                    LogController.Print($"ReconnectWebSocket ({_reconnectAttempts[id]}). End");
                                }
                                catch (Exception ex)
                                {
                                    LogController.Print($"ReconnectWebSocket ({_reconnectAttempts[id]}). Error start : {ex.Message}");

                                    if (_reconnectAttempts[id] >= MaxReconnectAttempts)
                                    {
                                        LogController.Print("ReconnectWebSocket. Max reconnect");
                                        CloseWebSocketInstance(id, true);
                                    }
                                }
                            });
                    }
                    catch (Exception ex)
                    {
                        LogController.Print($"ReconnectWebSocket ({_reconnectAttempts[id]}). Error : {ex.Message}");

                        if (_reconnectAttempts[id] >= MaxReconnectAttempts)
                        {
                            LogController.Print("ReconnectWebSocket. Max reconnect reached");
                            CloseWebSocketInstance(id, true);
                        }
                    }
                });
                return;
            }

            // Reached with no counter for this id or with the limit used up;
            // CloseWebSocketInstance throws if the id has already been removed.
            LogController.Print("ReconnectWebSocket. Max reconnect attempts");
            CloseWebSocketInstance(id, true);
        }

        public Guid ConnectToDepthWebSocket(UserDataWebSocketMessages messageEventHandler, 
                                            KucoinMarketType mt, string symbol, bool isTestMode, 
                                            int levels, BulletPrivateResponse token, double multiplier = 1)
        {
            // Opens a public stream for one symbol's incremental level-2 book. Updates reach
            // messageEventHandler.DepthMessageHandler with multiplier attached. The same id is
            // used in the URI, the dictionary and the subscribe request.
            Guard.AgainstNullOrEmpty(symbol, "Symbol can nor be null or empty");

            var id = Guid.NewGuid();
            // token and token.Data must be non-null; this call is outside any try block, so
            // failures here reach the caller.
            var webSocketClient = InitWebSocket(KucoinEndpoints.WebSocket.GetPublicStream(mt, token.Data.Token, id).Uri, id, messageEventHandler, multiplier);
            LogController.Print("ConnectToDepthWebSocket " + id.ToString());
            // Sent right after InitWebSocket returns, while the background start may still be in
            // progress.
            SubscribeIncrement(id, symbol, mt);
            return id;
        }

        /// <summary>
        /// Connect WS Trade Event
        /// !Doc: https://docs.kucoin.com/futures/#execution-data
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="messageEventHandler"></param>
        public Guid ConnectToTradesWebSocket(WebSocketMessageHandler<KucoinTradeResponse> messageEventHandler, 
                                            KucoinMarketType mt, string symbol, bool isTestMode, BulletPrivateResponse token)
        {
            // Only TradeMessageHandler is set on a fresh handler set. Match messages, and any
            // other topic that HandleMessage routes to the trade handler, reach the caller; the
            // null handlers are skipped.
            Guard.AgainstNullOrEmpty(symbol, "Symbol can nor be null or empty");
            var userDataWebSocketMessage = new UserDataWebSocketMessages();
            userDataWebSocketMessage.TradeMessageHandler = messageEventHandler;

            var id = Guid.NewGuid();
            var webSocketClient = InitWebSocket(KucoinEndpoints.WebSocket.GetPublicStream(mt,token.Data.Token,id).Uri, id, userDataWebSocketMessage, 20);
            LogController.Print("ConnectToTradesWebSocket " + id.ToString());
            // Subscribes to "/spotmarket/match:" or "/contractmarket/match:" followed by the
            // symbol, as built in Subscribe.
            Subscribe(id, symbol, mt);
            return id;
        }

        /// <summary>
        /// For Kucoin Spot and Future
        /// One Id for all subsctiption. User Data Id = Future User Data Id
        /// </summary>
        /// <param name="messageHandler"></param>
        /// <returns>Id Future User Data</returns>
        public async Task<Guid> ConnectToUserDataWebSocket(UserDataWebSocketMessages messageHandler, KucoinMarketType marketType, 
                                    string spotToken, string futureToken, bool isTestMode)
        {
            // Opens two private sockets that share one handler set: spot under a new id, and
            // futures under its byte-reversed id. Each is subscribed to order, balance and
            // stop-order channels, and the futures socket also to positions. The futures id is
            // returned; the spot id can be recovered with ReverseGuid. Exceptions are rethrown to
            // the caller.
            try
            {
                // The only use of KucoinClient here; a null client throws through the Guard
                // helper.
                Guard.AgainstNull(this.KucoinClient, "The KucoinClient was null. Pass a valid client to the WebsocketClient.");

                var id = Guid.NewGuid();
                var id2 = this.ReverseGuid(id);

                var spotUri = KucoinEndpoints.WebSocket.GetPrivateStream(KucoinMarketType.Spot, spotToken, id);
                var futureUri = KucoinEndpoints.WebSocket.GetPrivateStream(KucoinMarketType.Future, futureToken, id2);
                var websocket1 = InitWebSocket(spotUri.Uri, id, messageHandler, 20);
                var websocket2 = InitWebSocket(futureUri.Uri, id2, messageHandler, 20);

                // Subscriptions go out immediately after the two InitWebSocket calls, while both
                // connections may still be starting.
                SubscribeBalanceOrder(id, KucoinMarketType.Spot);
                SubscribeBalanceOrder(id2, KucoinMarketType.Future);
                return id2;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void SubscribeBalanceOrder(Guid websocketId, KucoinMarketType kucoinMarketType)
        {
            // A missing id is only logged, so nothing is sent for a socket that InitWebSocket
            // failed to register.
            if (!this.ActiveWebSockets.TryGetValue(websocketId, out var ws))
            {
                LogController.Print($"WebSocket client {websocketId} was not hitted");
                return;
            }

            // Each request carries the socket id as its message id and asks for an
            // acknowledgement. The topics match HandleMessage's cases:
            // "/contractMarket/tradeOrders" and "/spotMarket/tradeOrders" go to
            // OrdersMessageHandler, "/contractAccount/wallet" to WalletFutureMessageHandler and
            // "/account/balance" to WalletSpotMessageHandler.
            var subscribe = new TradeOrdersTopicRequest()
            {
                Id = websocketId.ToString(),
                Type = "subscribe",
                Topic = kucoinMarketType == KucoinMarketType.Future ? "/contractMarket/tradeOrders" : "/spotMarket/tradeOrders",
                PrivateChannel = "true",
                Response = true
            };
            ws.Send(JsonConvert.SerializeObject(subscribe));

            var balanceSubscribe = new BalanceTopicRequest()
            {
                Id = websocketId.ToString(),
                Type = "subscribe",
                Topic = kucoinMarketType == KucoinMarketType.Future ? "/contractAccount/wallet" : "/account/balance",
                PrivateChannel = "true",
                Response = true
            };
            ws.Send(JsonConvert.SerializeObject(balanceSubscribe));

            // Stop orders: "/spotMarket/advancedOrders" is routed through SPOTMARKET into case
            // SPOT, and "/contractMarket/advancedOrders" through CONTRACTMARKET. Both reach
            // StopOrdersMessageHandler.
            if (kucoinMarketType == KucoinMarketType.Spot)
            {
                var stopOrderSubscribe = new TradeOrdersTopicRequest()
                {
                    Id = websocketId.ToString(),
                    Type = "subscribe",
                    Topic = "/spotMarket/advancedOrders",
                    PrivateChannel = "true",
                    Response = true
                };
                ws.Send(JsonConvert.SerializeObject(stopOrderSubscribe));
            }
            else
            {
                var stopOrderSubscribe = new TradeOrdersTopicRequest()
                {
                    Id = websocketId.ToString(),
                    Type = "subscribe",
                    Topic = "/contractMarket/advancedOrders",
                    PrivateChannel = "true",
                    Response = true
                };
                ws.Send(JsonConvert.SerializeObject(stopOrderSubscribe));
            }

            if (kucoinMarketType == KucoinMarketType.Future)
            {
                // The anonymous type's lower-case property names become the JSON keys as written;
                // "/contract/positionAll" messages are routed to PositionMessageHandler.
                var subscribPosition = new
                {
                    id = websocketId.ToString(),
                    type = "subscribe",
                    topic = "/contract/positionAll",
                    privateChannel = "true",
                    response = true,
                };
                ws.Send(JsonConvert.SerializeObject(subscribPosition));
            }

            LogController.Print($"WebSocket client {websocketId}. Subscribed to wallet and orders");
        }

        /// <summary>
        /// Subscribe to trade (match) events
        /// </summary>
        /// <param name="websocketId"></param>
        /// <param name="symbol"></param>
        /// <param name="mt"></param>
        public void Subscribe(Guid websocketId, string symbol, KucoinMarketType mt)
        {
            // The indexer throws KeyNotFoundException for an unknown id. The JSON is built by
            // string concatenation: for spot and "BTC-USDT" the topic is
            // "/spotmarket/match:BTC-USDT", with privateChannel as a JSON boolean. HandleMessage
            // upper-cases such topics to SPOTMARKET or CONTRACTMARKET, whose MATCH channel goes to
            // TradeMessageHandler.
            var ws = this.ActiveWebSockets[websocketId];
            if (!string.IsNullOrEmpty(symbol))
            {
                var message = "{\"id\":\"" + websocketId + "\",\"type\":\"subscribe\",\"topic\":\"/"+(mt == KucoinMarketType.Future ? "contract" : "spot") + "market/match:" + symbol + "\",\"privateChannel\":false,\"response\":true}";
                ws.Send(message);
            }
        }

        /// <summary>
        /// Subscribe to incremental (L2) orderbook
        /// </summary>
        /// <param name="websocketId"></param>
        /// <param name="symbol"></param>
        /// <param name="mt"></param>
        public void SubscribeIncrement(Guid websocketId, string symbol, KucoinMarketType mt)
        {
            // Futures use "/contractMarket/level2:SYM" and spot uses "/market/level2:SYM".
            // HandleMessage maps these to CONTRACTMARKET and MARKET and tags the depth response as
            // Future or Spot. An empty symbol sends nothing, but the lookup above still throws for
            // an unknown id.
            var ws = this.ActiveWebSockets[websocketId];
            if (mt == KucoinMarketType.Future)
            {
                if (!string.IsNullOrEmpty(symbol))
                {
                    var subscribeOrderRequest = new SubscribeIncrementRequest()
                    {
                        Id = websocketId,
                        Type = "subscribe",
                        Topic = $"/contractMarket/level2:{symbol}",
                        Response = true
                    };
                    ws.Send(JsonConvert.SerializeObject(subscribeOrderRequest));
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(symbol))
                {
                    var subscribeOrderRequest = new SubscribeIncrementRequest()
                    {
                        Id = websocketId,
                        Type = "subscribe",
                        Topic = $"/market/level2:{symbol}",
                        Response = true
                    };
                    ws.Send(JsonConvert.SerializeObject(subscribeOrderRequest));
                }
            }
        }

        /// <summary>
        /// Subscribe to orderbook depth
        /// </summary>
        /// <param name="websocketId"></param>
        /// <param name="symbol"></param>
        /// <param name="mt"></param>
        public void SubscribeOrderbook(Guid websocketId, string symbol, KucoinMarketType mt)
        {
            // Requests the spot top-five-level topic. Its messages reach SPOTMARKET with channel
            // LEVEL2DEPTH5, which is not LEVEL2, so they continue into case SPOT and go to
            // TradeMessageHandler.
            var ws = this.ActiveWebSockets[websocketId];
            if (!string.IsNullOrEmpty(symbol))
            {
                var subscribeOrderRequest = new SubscribeOrderRequest()
                {
                    Id = websocketId,
                    Type = "subscribe",
                    Topic = $"/spotMarket/level2Depth5:{symbol}",
                    Response = true
                };
                ws.Send(JsonConvert.SerializeObject(subscribeOrderRequest));
            }
        }

        public void CloseWebSocketInstance(Guid id, bool fromError = false)
        {
            // The id is removed from ActiveWebSockets before stopping, so later lookups by this id
            // fail even if the stop never completes; the socket stays in AllSockets. An unknown id
            // throws, including a second close of the same id.
            if (this.ActiveWebSockets.ContainsKey(id))
            {
                KucoinWebSocket ws = this.ActiveWebSockets[id];
                this.ActiveWebSockets.Remove(id);
                // Normal close: Stop with NormalClosure, which DisconnectionHappened treats as a
                // user close and does not follow with a reconnect. The caller blocks for up to 20
                // s, and the socket is disposed only if Stop throws.
                if (!fromError)
                {
                    try
                    {
                        Task.Run(async () =>
                                    {
                                        try
                                        {
                                            var closed = await ws.Stop(WebSocketCloseStatus.NormalClosure, "Close by client");
                                            LogController.Print($"{id} closed websocket");
                                        }
                                        catch(Exception e)
                                        {
                                            LogController.Print($"{id} closed websocket Error {e.Message}");
                                            ws.Dispose();
                                        }
                                    })    
                                    .Wait(TimeSpan.FromSeconds(20));
                    }
                    catch (Exception e)
                    {
                        LogController.Print($"{id} close websocket error : {e.Message}");
                        ws.Dispose();
                    }
                }
                else
                {
                    // Error close: Stop with InternalServerError and then Dispose, but only if the
                    // socket is still running. A socket that is not running is removed from the
                    // dictionary but neither stopped nor disposed. This path also blocks for up to
                    // 20 s.
                    try
                    {
                        if (ws.IsRunning)
                            Task.Run(async () =>
                                {
                                    try
                                    {
                                        var closed = await ws.Stop(WebSocketCloseStatus.InternalServerError, "Close with Error");
                                        LogController.Print($"{id} Closed By Error");
                                        ws.Dispose();
                                        LogController.Print($"{id} Disposed");
                                    }
                                    catch(Exception e)
                                    {
                                        LogController.Print($"{id} Closed By Error. Error {e.Message}");
                                        ws.Dispose();
                                    }
                                })    
                                .Wait(TimeSpan.FromSeconds(20));
                    }
                    catch (Exception e)
                    {
                        LogController.Print($"{id} close websocket error : {e.Message}");
                    }
                }
            }
            else
            {
                throw new Exception("Web Socket Client Instance does not exist an no action was taken: " + id.ToString());
            }
        }

        private void StopPingTimer()
        {
            // Stops only the timer currently stored in the field; nothing happens if none was ever
            // started.
            _timer?.Stop();
        }

        private void StartPingTimer(KucoinWebSocket ws)
        {
            // Creates a timer that sends {"id":"<socket Id>","type":"ping"} every 10 s while the
            // socket is running; send errors are only logged. Elapsed runs on a thread-pool
            // thread. The new timer replaces the field, so StopPingTimer afterwards reaches only
            // the most recently started one.
            _timer = new Timer(TimeSpan.FromSeconds(10).TotalMilliseconds);
            _timer.Elapsed += (sender, e) =>
            {
                if (ws != null && ws.IsRunning)
                {
                    var message = "{\"id\":\"" + ws.Id + "\",\"type\":\"ping\"}";
                    try
                    {
                        ws.Send(message);
                    }
                    catch (Exception ex)
                    {
                        LogController.Print($"Kucoin. Ping Timer Error {ex.Message}");
                    }

                }
            };
            _timer.Start();
        }

        public void UnsubsribeUserDataWebSocket(Guid id)
        {
            // Requires id to be active, else throws. Futures unsubscribes go to the socket whose
            // id is the byte-reversal of id, and spot unsubscribes go to id itself. The sockets
            // are not closed here.
            if (this.ActiveWebSockets.ContainsKey(id))
            {
                var websocket = this.ActiveWebSockets[id];
                UnsubscribeBalanceOrder(ReverseGuid(id), KucoinMarketType.Future);
                UnsubscribeBalanceOrder(id, KucoinMarketType.Spot);
            }
            else
            {
                throw new Exception("Unsubsribe WebSocket Client Instance does not exist: " + id.ToString());
            }
        }

        private void UnsubscribeBalanceOrder(Guid websocketId, KucoinMarketType kucoinMarketType)
        {
            // Mirrors SubscribeBalanceOrder with type "unsubscribe": trade orders, balance and
            // stop orders, plus positions for futures. A missing id is logged and nothing is sent.
            if (!this.ActiveWebSockets.TryGetValue(websocketId, out var ws))
            {
                LogController.Print($"WebSocket client {websocketId}. Subscribe error");
                return;
            }

            var subscribe = new TradeOrdersTopicRequest()
            {
                Id = websocketId.ToString(),
                Type = "unsubscribe",
                Topic = kucoinMarketType == KucoinMarketType.Future ? "/contractMarket/tradeOrders" : "/spotMarket/tradeOrders",
                PrivateChannel = "true",
                Response = true
            };
            ws.Send(JsonConvert.SerializeObject(subscribe));

            var balanceSubscribe = new BalanceTopicRequest()
            {
                Id = websocketId.ToString(),
                Type = "unsubscribe",
                Topic = kucoinMarketType == KucoinMarketType.Future ? "/contractAccount/wallet" : "/account/balance",
                PrivateChannel = "true",
                Response = true
            };
            ws.Send(JsonConvert.SerializeObject(balanceSubscribe));

            var stopOrderSubscribe = new TradeOrdersTopicRequest()
            {
                Id = websocketId.ToString(),
                Type = "unsubscribe",
                Topic = kucoinMarketType == KucoinMarketType.Future ? "/contractMarket/advancedOrders" : "/spotMarket/advancedOrders",
                PrivateChannel = "true",
                Response = true
            };
            ws.Send(JsonConvert.SerializeObject(stopOrderSubscribe));

            if (kucoinMarketType == KucoinMarketType.Future)
            {
                var subscribPosition = new PositionRequest()
                {
                    Id = websocketId.ToString(),
                    Type = "unsubscribe",
                    Topic = "/contract/positionAll",
                    PrivateChannel = "true",
                    Response = true,
                };
                ws.Send(JsonConvert.SerializeObject(subscribPosition));
            }

            LogController.Print($"WebSocket client {websocketId}. Unsubscribed wallet and orders");
        }

        /// <summary>
        /// Stops the same single shared timer as the parameterless overload and always returns
        /// true.
        /// </summary>
        private bool StopPingTimer(Guid id)
        {
            _timer?.Stop();
            return true;
        }

        public void TestDisconnect(Guid socketId)
        {
            // Stops the socket with NormalClosure without awaiting the returned task.
            // DisconnectionHappened treats this as a user close, so no reconnect follows, and the
            // id stays in ActiveWebSockets.
            if(ActiveWebSockets.TryGetValue(socketId, out KucoinWebSocket ws))
            {
                ws.Stop(WebSocketCloseStatus.NormalClosure, "Test");
            }
        }
    }
}
