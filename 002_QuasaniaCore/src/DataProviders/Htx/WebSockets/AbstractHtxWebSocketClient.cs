/*
 * Opens and manages WebSocket connections to the exchange's public market streams and private
 * account streams, and turns incoming frames into typed updates for the handlers held in a
 * UserDataWebSocketMessages object. Each Connect method picks an endpoint and passes it to
 * ConnectToWebSocket. That method wires the open, message, error and close handlers, registers the
 * socket under its Guid in ActiveWebSockets, connects, and runs an onConnected callback that sends
 * the market subscription. On open, private sockets send a signed auth message; the server's auth
 * reply triggers subscriptions for each handler that is set, and later pushes are routed by their
 * action, op, topic or channel fields. Errors and abnormal closes go through Reconnect, which uses
 * one retry counter and one heartbeat timer field shared by every socket of the instance.
 * RequestSpotKlinesAsync stands apart: it opens a throwaway socket for a single kline request and
 * completes a task with the bars.
 */
using System.IO;
using System.IO.Compression;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Timers;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.Response.Error;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Utility;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using ErrorEventArgs = WebSocketSharp.ErrorEventArgs;
using Timer = System.Timers.Timer;
using MarketType = Quasania.Core.DataProviders.Htx.Enums.MarketType;

namespace Quasania.Core.DataProviders.Htx.WebSockets;

/// <summary>
/// Base client that holds the socket registry; subclasses reach the sockets, the HtxClient
/// credentials and the TLS setting through the protected members.
/// </summary>
public class AbstractHtxWebSocketClient
{
    /// <summary>
    /// Only TLS 1.3 is enabled. The value is copied into every socket's SSL configuration before it
    /// connects, so a server that cannot negotiate it fails at Connect and enters the retry path.
    /// </summary>
    private readonly SslProtocols _supportedProtocols = SslProtocols.Tls13;
    /// <summary>
    /// Sockets by id, looked up by Subscribe, Unsubscribe, SubscribeToDepth and
    /// CloseWebSocketInstance. Removing an id here is what stops a pending reconnect from
    /// connecting that socket again.
    /// </summary>
    protected Dictionary<Guid, HtxWebSocket> ActiveWebSockets;
    /// <summary>
    /// Every socket created by ConnectToWebSocket is appended here and nothing in this class
    /// removes it, so the list also holds sockets that were closed and dropped from
    /// ActiveWebSockets.
    /// </summary>
    protected List<HtxWebSocket> AllSockets;
    protected readonly HtxClient HtxClient;
    /// <summary>
    /// Heartbeat timer of the most recently opened socket; each open replaces it, and each error or
    /// close stops whatever timer it holds at that moment.
    /// </summary>
    private Timer _aliveOrder;
    /// <summary>
    /// One counter for all sockets of this client: any successful open resets it to zero, and every
    /// Reconnect call that does not give up increments it.
    /// </summary>
    private int _currentRetryCount;
    /// <summary>
    /// With three retries and a fixed one-second delay, a socket that keeps failing is dropped
    /// after three scheduled attempts; the delay does not grow with the attempt number.
    /// </summary>
    private const int MaxRetryCount = 3;
    private const int BaseDelayMs = 1000;
	
	protected SslProtocols SupportedProtocols => _supportedProtocols;

    public AbstractHtxWebSocketClient(HtxClient htxClient)
    {
        HtxClient = htxClient;
        ActiveWebSockets = new Dictionary<Guid, HtxWebSocket>();
        AllSockets = new List<HtxWebSocket>();
    }

    /// <summary>
    /// Opens a public trade stream for one symbol and returns the new socket id. The Guard throws
    /// for a null or empty symbol before any socket is made. Futures use the public futures stream
    /// and every other market type uses the spot public stream. The onConnected callback runs after
    /// each successful Connect, including those made by Reconnect, so the trade subscription is
    /// sent again on every reconnect; the direct Subscribe call after logging sends it once more on
    /// the first connection.
    /// </summary>
    public Guid ConnectToTradesWebSocket(WebSocketMessageHandler<HtxTradeUpdate> messageEventHandler,
        MarketType type, bool isTestMode, SymbolInfo symbolInfo)
    {
        Guard.AgainstNullOrEmpty(symbolInfo.Symbol, nameof(symbolInfo));
        var webSocketMessages = new UserDataWebSocketMessages
        {
            TradeMessageHandler = messageEventHandler,
            ConnectionStatusHandler = HtxClient.ConnectionStatusMessageHandler
        };

        var webSocketId = Guid.NewGuid();

        if (type == MarketType.Future)
        {
            ConnectToWebSocket(HtxEndpoints.WebSocket.GetPublicStream().Uri, webSocketId, webSocketMessages,
                type, symbolInfo: symbolInfo, onConnected: id => Subscribe(id, symbolInfo.Symbol));
            LogController.Print($"{nameof(ConnectToTradesWebSocket)} {webSocketId.ToString()}", true);
            Subscribe(webSocketId, symbolInfo.Symbol);
        }
        else
        {
            ConnectToWebSocket(HtxEndpoints.WebSocket.GetSpotPublicStream().Uri, webSocketId, webSocketMessages,
                type, symbolInfo: symbolInfo, onConnected: id => Subscribe(id, symbolInfo.Symbol));
            LogController.Print($"{nameof(ConnectToTradesWebSocket)} {webSocketId.ToString()}", true);
            Subscribe(webSocketId, symbolInfo.Symbol);
        }

        return webSocketId;
    }

    /// <summary>
    /// Opens a public order-book stream for one symbol; the depth handler receives updates stamped
    /// with the market type, the symbol and minLotSize. Only the futures branch passes minLotSize
    /// through, so spot depth updates always carry the default 1.0.
    /// </summary>
    public Guid ConnectToDepthWebSocket(WebSocketMessageHandler<BaseApiResponse<HtxDepthTick>> messageEventHandler,
        string symbol, MarketType type, bool isTestMode, double minLotSize = 1.0)
    {
        Guard.AgainstNullOrEmpty(symbol, nameof(symbol));

        var webSocketMessages = new UserDataWebSocketMessages();

        webSocketMessages.DepthMessageHandler = messageEventHandler;
        webSocketMessages.ConnectionStatusHandler = HtxClient.ConnectionStatusMessageHandler;

        var webSocketId = Guid.NewGuid();
        if (type == MarketType.Future)
        {
            // The onConnected callback subscribes again after every reconnect, as the trade
            // sockets do.
            ConnectToWebSocket(HtxEndpoints.WebSocket.GetPublicStream().Uri, webSocketId, webSocketMessages,
                type, minLotSize, onConnected: id => SubscribeToDepth(id, symbol));
            LogController.Print($"{nameof(ConnectToDepthWebSocket)} {webSocketId.ToString()}", true);
            SubscribeToDepth(webSocketId, symbol);
        }
        else
        {
            ConnectToWebSocket(HtxEndpoints.WebSocket.GetSpotPublicStream().Uri, webSocketId, webSocketMessages,
                type, onConnected: id => SubscribeToDepth(id, symbol));
            LogController.Print($"{nameof(ConnectToDepthWebSocket)} {webSocketId.ToString()}", true);
            SubscribeToDepth(webSocketId, symbol);
        }

        return webSocketId;
    }

    /// <summary>
    /// Opens the spot and futures private streams with the same handler set and returns only the
    /// spot id. The futures id is derived from the spot id by DeterministicGuidGenerator, so a
    /// caller holding the spot id can recompute the futures id to look up or close that socket.
    /// </summary>
    public Guid ConnectToUserDataWebSockets(UserDataWebSocketMessages userDataWebSocketMessages)
    {
        var spotWebsocketId = Guid.NewGuid();
        var futuresWebsocketId = DeterministicGuidGenerator(spotWebsocketId);
        ConnectToSpotWebSocket(spotWebsocketId, userDataWebSocketMessages);
        ConnectToFutureWebSocket(futuresWebsocketId, userDataWebSocketMessages);
        return spotWebsocketId;
    }

    /// <summary>
    /// Connects the spot private stream under the given id. Authentication is sent by the open
    /// handler in ConnectToWebSocket, and subscriptions follow only once a successful auth reply
    /// arrives.
    /// </summary>
    public Guid ConnectToSpotWebSocket(Guid websocketId, UserDataWebSocketMessages userDataWebSocketMessages)
    {
        ConnectToWebSocket(HtxEndpoints.WebSocket.GetSpotPrivateStream().Uri, websocketId, userDataWebSocketMessages,
            MarketType.Spot);

        return websocketId;
    }

    /// <summary>
    /// Connects the futures private stream. As with spot, the open handler sends the signed auth
    /// message, and the subscriptions wait for a successful auth reply.
    /// </summary>
    public Guid ConnectToFutureWebSocket(Guid websocketId, UserDataWebSocketMessages userDataWebSocketMessages)
    {
        ConnectToWebSocket(HtxEndpoints.WebSocket.GetPrivateStream().Uri, websocketId, userDataWebSocketMessages,
            MarketType.Future);
        return websocketId;
    }

    /// <summary>
    /// Sends a trade subscription for one contract on a socket that is already registered. The
    /// dictionary lookup comes first, so an unknown id throws KeyNotFoundException even when the
    /// contract code is blank; a blank code then sends nothing. For contract btcusdt the topic is
    /// market.btcusdt.trade.detail, which the message router later splits back into symbol btcusdt,
    /// kind trade and variant detail.
    /// </summary>
    public void Subscribe(Guid websocketId, string contractCode)
    {
        var webSocket = ActiveWebSockets[websocketId];
        if (string.IsNullOrWhiteSpace(contractCode)) return;
        var request = new HtxSubscriptionRequest
        {
            Subscription = $"market.{contractCode}.trade.detail",
            Id = websocketId.ToString()
        };
        webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(request));
    }

    /// <summary>
    /// Same shape as Subscribe, but for the order-book refresh topic. For example, btcusdt becomes
    /// market.btcusdt.mbp.refresh.20, which the router splits into kind mbp and a variant that
    /// starts with refresh.
    /// </summary>
    public void SubscribeToDepth(Guid websocketId, string contractCode)
    {
        var webSocket = ActiveWebSockets[websocketId];
        if (string.IsNullOrWhiteSpace(contractCode)) return;
        var depthSubscriptionRequest = new HtxSubscriptionRequest
        {
            Subscription = $"market.{contractCode}.mbp.refresh.20",
            Id = websocketId.ToString(),
        };
        webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(depthSubscriptionRequest));
    }

    /// <summary>
    /// Builds, wires and connects one socket and returns its id. All handlers are attached before
    /// Connect so the open event cannot be missed. The id is added to ActiveWebSockets only if it
    /// is absent, while AllSockets always gets the new object. If Connect throws, the error is
    /// logged and Reconnect takes over; the id is returned either way, so a returned id does not
    /// mean the socket is open. minLotSize and symbolInfo are only copied into the depth updates
    /// and status messages this socket emits.
    /// </summary>
    private Guid ConnectToWebSocket(Uri uri, Guid webSocketId, UserDataWebSocketMessages webSocketMessages,
        MarketType marketType, double minLotSize = 1.0, SymbolInfo symbolInfo = null, Action<Guid> onConnected = null)
    {
        var socket = new HtxWebSocket(uri.AbsoluteUri, webSocketId);
        socket.SslConfiguration.EnabledSslProtocols = SupportedProtocols;

        // Open handler: resets the shared retry count, reports CONNECTED, starts the heartbeat
        // and, for the two private endpoints, sends the signed auth request.
        socket.OnOpen += (sender, args) =>
        {
            _currentRetryCount = 0;
            LogController.Print($"WebSocket {socket.Id} connected.", true);
            webSocketMessages.ConnectionStatusHandler?.Invoke(new HtxConnectionStatusResponse
            {
                Status = WebsocketConnectionStatus.CONNECTED,
                SymbolInfo = symbolInfo,
                Message = $"CONNECTED"
            });

            HeartbeatStart(socket.Id, socket);

            // Private streams are recognised by host and path together. Public streams match
            // neither branch and send nothing on open; their subscriptions come from onConnected.
            if (uri.Host.Contains("api.huobi.pro") && uri.AbsolutePath.Contains("/ws/v2"))
            {
                var subscribeAccountListPayload = GetSpotAuthMessage();
                socket.Send(subscribeAccountListPayload);
            }
            else if (uri.Host.Contains("api.hbdm.com") && uri.AbsolutePath.Contains("/linear-swap-notification"))
            {
                var subscribeAccountListPayload = GetFutureAuthMessage();
                socket.Send(subscribeAccountListPayload);
            }
        };

        // Message router. Each frame is decoded to text, then tested in a fixed order:
        // subscription acks are dropped, server pings are answered, auth replies trigger
        // subscriptions, spot and futures pushes go to their handlers, and anything left with a ch
        // field is routed as market data. Each branch returns, so a frame reaches at most one
        // branch. Any exception, whether from parsing or from a handler, is caught and logged with
        // the raw text, and the frame is skipped.
        socket.OnMessage += (sender, args) =>
        {
            var text = UnzipMessage(args)?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            try
            {
                var json = Newtonsoft.Json.Linq.JObject.Parse(text);
                var statusToken = json["action"]?.ToString();
                // Acknowledgement frames whose action is sub or ok carry no data for the handlers.
                if (statusToken == "sub" || statusToken == "ok")
                    return;
                // A market-data style ping {"ping": n} with an integer n is answered with {"pong":
                // n}. A non-integer ping value falls through to the later checks, and the pong is
                // sent only while the socket is alive.
                if (json.TryGetValue("ping", out var pingToken) && pingToken.Type == Newtonsoft.Json.Linq.JTokenType.Integer)
                {
                    var pingValue = pingToken.Value<long>();
                    var pongRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new HtxPingPongRequest
                    {
                        Pong = pingValue
                    });
                    if (socket.IsAlive)
                    {
                        socket.Send(pongRequest);
                    }
                    return;
                }

                var channelToken = json["ch"]?.ToString();
                var opToken = json["op"]?.ToString();
                // A futures-notification style ping {"op":"ping","ts":t} is answered with op pong
                // and the same ts. The reply goes out as UTF-8 bytes through SendWebSocketMessage
                // rather than as a text frame.
                if (opToken == "ping")
                {
                    var tsToken = json["ts"]?.ToObject<long>();
                    var pongMessage = Newtonsoft.Json.JsonConvert.SerializeObject(new {op = "pong", ts = tsToken});
                    SendWebSocketMessage(socket, pongMessage);
                    return;
                }
                // Spot auth reply: action req on channel auth with code 200 means the signed
                // request was accepted. Only then are the account and order channels subscribed,
                // and only those whose handler is set. Any other code falls through to the
                // remaining checks.
                if (json["action"]?.ToString() == "req" && channelToken == "auth")
                {
                    if (json["code"]?.ToObject<int>() == 200)
                    {
                        if (webSocketMessages.SpotAccountMessageHandler != null)
                        {
                            var subscribeAccountRequest = new HtxActionRequest
                            {
                                Action = "sub",
                                Ch = "accounts.update#2"
                            };
                            socket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(subscribeAccountRequest));
                            LogController.Print($"Subscribed to authenticate Spot WebSocket {socket.Id}: accounts.update#2", true);
                        }

                        if (webSocketMessages.SpotOrderMessageHandler != null)
                        {
                            var subscribeOrderRequest = new HtxActionRequest
                            {
                                Action = "sub",
                                Ch = "orders#*"
                            };
                            socket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(subscribeOrderRequest));
                            LogController.Print($"Subscribed to authenticate Spot WebSocket {socket.Id}: orders#*", true);
                        }

                        return;
                    }
                }

                // The futures auth reply uses op auth with code 0 for success. Each of the four
                // cross-margin topics is subscribed only if its handler is set, and each request
                // is tagged with the socket id as cid.
                if (opToken == "auth")
                {
                    if (json["code"]?.ToObject<int>() == 0)
                    {
                        if (webSocketMessages.FutureAccountMessageHandler != null)
                        {
                            var subscribeAccountRequest = new HtxOperationRequest
                            {
                                Operation = "sub",
                                Topic = "accounts_cross.*",
                                Cid = webSocketId.ToString()
                            };
                            socket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(subscribeAccountRequest));
                            LogController.Print($"Subscribed to authenticate Future WebSocket {socket.Id}: accounts_cross.* ", true);
                        }

                        if (webSocketMessages.FutureOrderMessageHandler != null)
                        {
                            var subscribeOrderRequest = new HtxOperationRequest
                            {
                                Operation = "sub",
                                Topic = "orders_cross.*",
                                Cid = webSocketId.ToString()
                            };
                            socket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(subscribeOrderRequest));
                            LogController.Print($"Subscribed to authenticate Future WebSocket {socket.Id}: orders_cross.*", true);
                        }

                        if (webSocketMessages.FutureTriggerOrderMessageHandler != null)
                        {
                            var subscribeTriggerOrderRequest = new HtxOperationRequest
                            {
                                Operation = "sub",
                                Topic = "trigger_order_cross.*",
                                Cid = webSocketId.ToString()
                            };
                            socket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(subscribeTriggerOrderRequest));
                            LogController.Print($"Subscribed to authenticate Future WebSocket {socket.Id}: trigger_order_cross.*", true);
                        }

                        if (webSocketMessages.PositionMessageHandler != null)
                        {
                            var subscribePositionRequest = new HtxOperationRequest
                            {
                                Operation = "sub",
                                Topic = "positions_cross.*",
                                Cid = webSocketId.ToString()
                            };
                            socket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(subscribePositionRequest));
                            LogController.Print($"Subscribed to authenticate Future WebSocket {socket.Id}: positions_cross.*", true);
                        }

                        return;
                    }
                }

                // Spot account push: the handler gets only the Data part, and only when it
                // deserialized to a non-null value.
                if (json["action"]?.ToString() == "push" &&
                    channelToken?.StartsWith("accounts.update") == true)
                {
                    var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseApiResponse<HtxSpotAccountUpdate>>(text);
                    if (obj?.Data != null)
                    {
                        webSocketMessages.SpotAccountMessageHandler?.Invoke(obj.Data);
                    }
                    return;
                }
                // Spot order push: the whole deserialized response is passed on, with no check on
                // its Data.
                if (json["action"]?.ToString() == "push" &&
                    channelToken?.StartsWith("orders#") == true)
                {
                    var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseApiResponse<HtxSpotOrderUpdate>>(text);
                    webSocketMessages.SpotOrderMessageHandler?.Invoke(obj);
                    return;
                }

                // Futures pushes carry op notify and a topic, which is matched by substring in the
                // order shown. A notify frame whose topic matches none of the four falls through
                // to channel routing; one with no topic throws at Contains, and the catch logs it.
                var opToken2 = json["topic"]?.ToString();
                if (opToken == "notify")
                {
                    if (opToken2.Contains("accounts_cross"))
                    {
                        var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseCollectionResponse<HtxFutureAccountUpdate>>(text);
                        webSocketMessages.FutureAccountMessageHandler?.Invoke(obj);
                        return;
                    }else if (opToken2.Contains("orders_cross"))
                    {
                        var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<HtxFutureOrderUpdate>(text);
                        webSocketMessages.FutureOrderMessageHandler?.Invoke(obj);
                        return;
                    }else if (opToken2.Contains("trigger_order_cross"))
                    {
                        var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseCollectionResponse<HtxFutureTriggerOrderUpdate>>(text);
                        webSocketMessages.FutureTriggerOrderMessageHandler?.Invoke(obj);
                        return;
                    }else if (opToken2.Contains("positions_cross"))
                    {
                        var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseCollectionResponse<HtxPositionUpdate>>(text);
                        webSocketMessages.PositionMessageHandler?.Invoke(obj);
                        return;
                    }
                }

                // What remains is routed by splitting the channel token on dots, in the form
                // market.symbol.kind.variant. A token with fewer than three parts throws here, and
                // the catch below logs it and skips the message.
                if (string.IsNullOrEmpty(channelToken)) return;
                {
                    var splitData = channelToken.Split(['.'], StringSplitOptions.None);
                    var symbol = splitData[1];
                    opToken2 = splitData[2];
                    // The fourth part is optional. In the depth topic, the trailing level count 20
                    // is a fifth part and is ignored.
                    var sn = splitData.Length > 3 ? splitData[3] : null;

                    // Kinds other than trade and mbp, and trade variants other than detail, are
                    // ignored without logging.
                    switch (opToken2)
                    {
                        case "trade":
                        {
                            // Trade updates have the channel's symbol written into every trade
                            // item, so each item carries the symbol taken from the channel.
                            if (string.Equals(sn, "detail", StringComparison.OrdinalIgnoreCase))
                            {
                                var tradeObj = Newtonsoft.Json.JsonConvert.DeserializeObject<HtxTradeUpdate>(text);
                                tradeObj?.Tick?.Data?.ForEach(a => a.Symbol = symbol);
                                webSocketMessages.TradeMessageHandler?.Invoke(tradeObj);
                            }

                            break;
                        }
                        case "mbp":
                        {
                            if (sn?.StartsWith("refresh", StringComparison.OrdinalIgnoreCase) == true)
                            {
                                var tradeObj = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseApiResponse<HtxDepthTick>>(text);
                                // Depth frames without a tick are dropped. Kept ones are stamped
                                // with this socket's market type, the channel symbol and the
                                // minLotSize given at connect time before they reach the handler.
                                if (tradeObj?.Tick != null)
                                {
                                    tradeObj.Type = marketType;
                                    tradeObj.Symbol = symbol;
                                    tradeObj.MinLotSize = minLotSize;
                                    webSocketMessages.DepthMessageHandler?.Invoke(tradeObj);
                                }
                            }
                        }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogController.Print("💀 WebSocket message skipped: " + ex.Message + ", RAW = "+text, true);
            }
        };

        // Error handler: reports ERROR, stops the heartbeat timer held in _aliveOrder and asks
        // Reconnect to try again. The socket keeps its id, so its registration and onConnected
        // callback carry over.
        socket.OnError += (sender, args) =>
        {
            LogController.Print("WebSocket Error: " + args.Message, true);
            webSocketMessages.ConnectionStatusHandler?.Invoke(new HtxConnectionStatusResponse
            {
                Status = WebsocketConnectionStatus.ERROR,
                SymbolInfo = symbolInfo,
                Message = "ERROR"
            });
            HeartbeatStop(socket.Id);
            Reconnect(socket, onConnected);
        };

        // Close handler: always reports DISCONNECTED and stops the heartbeat. It then reconnects
        // unless the close was a normal one (code 1000) with an empty reason or the reason User
        // Stopped. For example, code 1006 reconnects, code 1000 with reason User Stopped does not,
        // and code 1000 with any other non-empty reason does.
        socket.OnClose += (sender, args) =>
        {
            LogController.Print($"WebSocket {socket.Id} Closed. " + args.Reason + " Code: " + args.Code,
                true);
            webSocketMessages.ConnectionStatusHandler?.Invoke(new HtxConnectionStatusResponse
            {
                Status = WebsocketConnectionStatus.DISCONNECTED,
                SymbolInfo = symbolInfo,
                Message = $"DISCONNECTED"
            });
            HeartbeatStop(socket.Id);
            if (args.Code != 1000 || (args.Code == 1000 && !string.IsNullOrEmpty(args.Reason) && args.Reason != "User Stopped"))
                Reconnect(socket, onConnected);
        };
        // WebSocketSharp's own log output is filtered so that only error-level entries, or entries
        // mentioning OnError, reach LogController.
        socket.Log.Output = (logData, arg3) =>
        {
            if (logData.Level == LogLevel.Error || logData.Message.Contains("OnError"))
            {
                LogController.Print($"WS: " + logData.Message, true);
            }
        };

        if (!ActiveWebSockets.ContainsKey(socket.Id))
            ActiveWebSockets.Add(socket.Id, socket);

        AllSockets.Add(socket);
        socket.SslConfiguration.EnabledSslProtocols = SupportedProtocols;
        try
        {
            // onConnected runs right after Connect returns. A throw from Connect or from the
            // callback lands in the catch below and starts Reconnect.
            socket.Connect();
            onConnected?.Invoke(socket.Id);
        }
        catch (Exception ex)
        {
            LogController.Print($"WS Connection error {ex.Message}", true);
            Reconnect(socket, onConnected);
        }

        return socket.Id;
    }

    /// <summary>
    /// Closes the socket but leaves it in ActiveWebSockets, so the close handler's code and reason
    /// decide whether Reconnect brings it back. An unknown id does nothing.
    /// </summary>
    public void TestDisconnect(Guid socketId)
    {
        if (ActiveWebSockets.TryGetValue(socketId, out var ws)) ws.Close();
    }

    /// <summary>
    /// Mirror of Subscribe that sends the unsubscription for the same trade topic; the same
    /// lookup-before-blank-check order applies.
    /// </summary>
    public void Unsubscribe(Guid websocketId, string contractCode)
    {
        var webSocket = ActiveWebSockets[websocketId];
        if (string.IsNullOrWhiteSpace(contractCode)) return;
        var request = new HtxSubscriptionRequest
        {
            Unsubscription = $"market.{contractCode}.trade.detail",
            Id = websocketId.ToString()
        };
        webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(request));
    }

    /// <summary>
    /// Removes the socket from ActiveWebSockets before closing it, which makes any delayed
    /// reconnect skip it, because that check needs the id to still be registered. With fromError
    /// the socket is only dropped, not closed, which is how Reconnect gives up. An id that is not
    /// registered throws, and so does a second call for the same id. The socket stays in
    /// AllSockets.
    /// </summary>
    public void CloseWebSocketInstance(Guid id, bool fromError = false)
    {
        if (ActiveWebSockets.ContainsKey(id))
        {
            var ws = ActiveWebSockets[id];
            ActiveWebSockets.Remove(id);
            if (!fromError)
                ws.Close(CloseStatusCode.Normal);
        }
        else
        {
            throw new Exception("WebSocketInstance not found for " + id.ToString());
        }
    }
    
    /// <summary>
    /// One-shot SPOT kline snapshot over the SPOT WS. Sends <c>req</c>, waits for
    /// <c>rep</c> (status=ok, data=[…]), closes the socket, returns the bars.
    /// </summary>
    public async Task<List<HtxSpotWsKlineItem>> RequestSpotKlinesAsync(
        HtxSpotWsKlineRequest request, CancellationToken ct = default)
    {
        // RunContinuationsAsynchronously keeps the awaiting caller from resuming on the socket's
        // event thread inside TrySetResult. Every path completes the task with TrySetResult, so
        // whichever of data, error, close or cancellation comes first wins and later calls are
        // ignored. Failures yield an empty list, never an exception.
        var tcs = new TaskCompletionSource<List<HtxSpotWsKlineItem>>(TaskCreationOptions.RunContinuationsAsynchronously);

        // A fresh socket with its own id that is not registered in ActiveWebSockets or AllSockets,
        // so the reconnect and heartbeat logic never touches it.
        var ws = new HtxWebSocket(HtxEndpoints.WebSocket.GetSpotPublicStream().Uri.AbsoluteUri, Guid.NewGuid());
        ws.SslConfiguration.EnabledSslProtocols = SupportedProtocols;

        // Close attempts are wrapped so that a close during teardown cannot throw out of an event
        // handler or the cancellation callback.
        void CloseSocket()
        {
            try { if (ws.IsAlive) ws.Close(); } catch { }
        }

        // The request is sent from the open handler. For symbol BTCUSDT the topic is
        // market.btcusdt.kline. followed by the period's wire string; from and to are added as
        // epoch seconds only when the request sets them.
        ws.OnOpen += (_, _) =>
        {
            var from = ToEpochSeconds(request.From);
            var to = ToEpochSeconds(request.To);
            var payload = new Dictionary<string, object?>
            {
                ["req"] = "market." + request.Symbol.ToLowerInvariant() + ".kline." + HtxKlineIntervalExtensions.ToWireString(request.Period),
                ["id"]  = "id-" + Guid.NewGuid().ToString("N"),
            };
            if (from.HasValue) payload["from"] = from.Value;
            if (to.HasValue)   payload["to"]   = to.Value;
            ws.Send(Newtonsoft.Json.JsonConvert.SerializeObject(payload));
        };

        ws.OnMessage += (_, args) =>
        {
            var text = UnzipMessage(args);
            if (string.IsNullOrEmpty(text)) return;

            // App-level ping: server sends {"ping": 12345}; we reply with {"pong":12345}.
            try
            {
                var probe = Newtonsoft.Json.Linq.JObject.Parse(text);
                if (probe["ping"] != null)
                {
                    ws.Send(Newtonsoft.Json.JsonConvert.SerializeObject(new HtxPingPongRequest
                    {
                        Pong = probe["ping"]!.Value<long>()
                    }));
                    return;
                }
            }
            catch
            {
                // Not a ping frame — fall through to the rep parser.
            }

            // A reply with status ok and a data list completes the task with those bars. Any other
            // text containing rep, such as an error reply, completes it with an empty list. Frames
            // without rep, and frames that fail to deserialize, are ignored, and the wait goes on.
            try
            {
                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<HtxSpotWsKlineResponse>(text);

                if (resp?.Status == "ok" && resp?.Data != null)
                {
                    tcs.TrySetResult(resp.Data);
                    CloseSocket();
                    return;
                }

                if ( text.Contains("rep"))
                {
                    tcs.TrySetResult(new List<HtxSpotWsKlineItem>());
                    CloseSocket();
                }
            }
            catch
            {
            }
        };

        ws.OnError += (_, _) =>
        {
            tcs.TrySetResult(new List<HtxSpotWsKlineItem>());
            CloseSocket();
        };

        // A close completes the task with an empty list. This has no effect once the bars have
        // arrived, even though CloseSocket after success raises this event too.
        ws.OnClose += (_, _) => tcs.TrySetResult(new List<HtxSpotWsKlineItem>());

        // Connect runs before the cancellation is registered. If the token is already cancelled,
        // Register runs the callback at once, which completes the task empty and closes the
        // socket.
        ws.Connect();

        using var reg = ct.Register(() =>
        {
            tcs.TrySetResult(new List<HtxSpotWsKlineItem>());
            CloseSocket();
        });

        // The registration is disposed when the method returns, after the task has completed.
        return await tcs.Task.ConfigureAwait(false);
    }

    /// <summary>
    /// Tears down and rebuilds the market-data subscriptions through HtxClient, unsubscribing
    /// first. Only HtxException is caught and logged with its details; any other exception
    /// propagates. Its signature fits a System.Timers.Timer Elapsed handler.
    /// </summary>
    private void ResubscribeMarketData(object? sender, ElapsedEventArgs e)
    {
        try
        {
            HtxClient.UnsubcribeMarketDataWebSockets();
            LogController.Print("Market data web sockets unsubscribed.", true);
            HtxClient.SubcribeMarketDataWebSockets();
            LogController.Print("Market data web sockets subscribed.", true);
        }
        catch (HtxException ex)
        {
            LogController.Print(ex.Message + Environment.NewLine + ex.ErrorDetails?.ToString(), true);
        }
    }

    /// <summary>
    /// Derives a second id by reversing the 16 bytes of the first. The result depends only on the
    /// input, so the same spot id always gives the same futures id, and reversing again gives back
    /// the spot id.
    /// </summary>
    Guid DeterministicGuidGenerator(Guid id)
    {
        var guidBytes = id.ToByteArray();
        Array.Reverse(guidBytes);

        return new Guid(guidBytes);
    }

    /// <summary>
    /// Schedules one reconnect attempt one second later, or gives up. When the shared counter is
    /// already at MaxRetryCount, the socket is dropped from ActiveWebSockets without being closed.
    /// Otherwise the counter goes up and, after the delay, the socket is reconnected only if it is
    /// not alive and is still registered; on success, onConnected resubscribes. Trace: starting
    /// from 0, three failures raise the counter to 1, 2 and 3, and the next call sees 3 and gives
    /// up. A successful open resets it to 0 through the open handler.
    /// </summary>
    private void Reconnect(HtxWebSocket socket,Action<Guid> onConnected)
    {
        if (_currentRetryCount >= MaxRetryCount)
        {
            LogController.Print("Max reconnection attempts reached.",true);
            CloseWebSocketInstance(socket.Id, true);
            return;
        }
        _currentRetryCount++;
        LogController.Print($"Reconnecting, attempt {_currentRetryCount}/{MaxRetryCount}... "+
                            $"webSocketId:{socket.Id}", true);
        Task.Delay(BaseDelayMs)
            .ContinueWith(_ =>
            {


                try
                {
                    // Both conditions matter: a socket that is already alive needs nothing, and
                    // one removed by CloseWebSocketInstance must not be revived.
                    if(!socket.IsAlive && ActiveWebSockets.ContainsKey(socket.Id))
                    {
                        socket.Connect();
                        onConnected?.Invoke(socket.Id);
                    }
                }
                catch (Exception ex)
                {
                    // A failed attempt gives up here only when the counter has reached the limit.
                    // Otherwise the next retry depends on the socket raising OnError or OnClose
                    // again.
                    LogController.Print($"Reconnect attempt {_currentRetryCount} failed: {ex.Message}", true);
                    if (_currentRetryCount >= MaxRetryCount)
                    {
                        LogController.Print("Max reconnection attempts reached.",true);
                        CloseWebSocketInstance(socket.Id, true);
                    }
                }
            });
    }

    /// <summary>
    /// Starts a ten-second timer that sends {"ping": current Unix milliseconds} to the socket while
    /// it is alive. Send errors are logged and the timer keeps running. The timer is stored in the
    /// single _aliveOrder field, replacing any earlier one.
    /// </summary>
    private void HeartbeatStart(Guid key, HtxWebSocket socket)
    {
        _aliveOrder = new Timer(TimeSpan.FromSeconds(10).TotalMilliseconds);
        _aliveOrder.Elapsed += sendMessage;
        _aliveOrder.Start();

        void sendMessage(object? sender, ElapsedEventArgs? e)
        {
            if(socket is { IsAlive: true })
            {
                try
                {
                    var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    var pingRequest = Newtonsoft.Json.JsonConvert.SerializeObject(new HtxPingPongRequest
                    {
                        Ping = now
                    });
                    socket.Send(pingRequest);
                }
                catch (Exception ex)
                {
                    LogController.Print($"Heartbeat send error: {ex.Message}", true);
                }
            }
        }
    }

    /// <summary>
    /// Stops the timer currently held in _aliveOrder, whichever socket started it, and always
    /// returns true.
    /// </summary>
    private bool HeartbeatStop(Guid key)
    {
        _aliveOrder?.Stop();
        return true;
    }

    /// <summary>
    /// Builds the signed spot auth request. The signed string is the method, host and path, each
    /// followed by a newline, then the parameters sorted by key and joined as key=value with &amp;.
    /// Each value is escaped by Uri.EscapeDataString, so the colons in the timestamp become %3A.
    /// The signature is the Base64 of HMAC-SHA256 over that string's UTF-8 bytes, keyed by the
    /// UTF-8 secret. The same ts, key and version values go into the payload, so any change to a
    /// signed value must be made in both places.
    /// </summary>
    private string GetSpotAuthMessage()
    {
        var apiKey = HtxClient.ApiKey;
        var secretKey = HtxClient.SecretKey;
        // UTC time to whole seconds; the T is copied literally because it is not a format
        // specifier.
        var ts = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss");
        const string method = "GET";
        const string host = "api.huobi.pro";
        const string endpoint = "/ws/v2";
        var builder = new StringBuilder();
        builder.Append(method + "\n");
        builder.Append(host + "\n");
        builder.Append(endpoint + "\n");

        // The SortedDictionary orders the keys, giving accessKey, signatureMethod,
        // signatureVersion, timestamp in the signed string.
        var values = new SortedDictionary<string, string>
        {
            ["accessKey"] = apiKey,
            ["signatureMethod"] = "HmacSHA256",
            ["signatureVersion"] = "2.1",
            ["timestamp"] = ts
        };

        builder.Append(string.Join("&", values.Select(kv => $"{kv.Key}={Uri.EscapeDataString(kv.Value)}")));
        using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey));
        var signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(builder.ToString())));
        var payload = new HtxSpotAuthPayload
        {
            Action = "req",
            Ch = "auth",
            Params = new HtxSpotAuthParams
            {
                AuthType = "api",
                AccessKey = apiKey,
                SignatureMethod = "HmacSHA256",
                SignatureVersion = "2.1",
                Timestamp = ts,
                Signature = signature
            }
        };

        return Newtonsoft.Json.JsonConvert.SerializeObject(payload);
    }

    /// <summary>
    /// Same signing scheme as the spot message, with the futures host and path, capitalised
    /// parameter names and signature version 2. The result is a flat op auth payload rather than a
    /// nested params object, and its reply is the op auth frame handled in the message router.
    /// </summary>
    private string GetFutureAuthMessage()
    {
        var apiKey = HtxClient.ApiKey;
        var secretKey = HtxClient.SecretKey;
        var ts = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss");
        const string method = "GET";
        const string host = "api.hbdm.com";
        const string endpoint = "/linear-swap-notification";
        var builder = new StringBuilder();
        builder.Append(method + "\n");
        builder.Append(host + "\n");
        builder.Append(endpoint + "\n");

        var values = new SortedDictionary<string, string>
        {
            ["AccessKeyId"] = apiKey,
            ["SignatureMethod"] = "HmacSHA256",
            ["SignatureVersion"] = "2",
            ["Timestamp"] = ts
        };

        builder.Append(string.Join("&", values.Select(kv => $"{kv.Key}={Uri.EscapeDataString(kv.Value)}")));
        using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey));
        var signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(builder.ToString())));
        var payload = new HtxFutureAuthPayload
        {
            Operation = "auth",
            Type = "api",
            AccessKeyId = apiKey,
            SignatureMethod = "HmacSHA256",
            SignatureVersion = "2",
            Timestamp = ts,
            Signature = signature
        };

        return Newtonsoft.Json.JsonConvert.SerializeObject(payload);
    }

    /// <summary>
    /// Sends the text as a UTF-8 byte array, which WebSocketSharp transmits as a binary frame.
    /// </summary>
    private static void SendWebSocketMessage(HtxWebSocket socket, string messageText)
    {
        var bytes = Encoding.UTF8.GetBytes(messageText);
        socket.Send(bytes);
    }

    /// <summary>
    /// Text frames are returned as they are, and binary frames are treated as gzip and decompressed
    /// to UTF-8 text. Any other frame, such as a ping or a binary frame with no data, gives null,
    /// which both message handlers skip.
    /// </summary>
    private static string? UnzipMessage(MessageEventArgs e)
    {
        if (e.IsText)
        {
            return e.Data;
        }

        if (e.IsBinary && e.RawData != null)
        {
            using var ms = new MemoryStream(e.RawData);
            using var gzip = new GZipStream(ms, CompressionMode.Decompress);
            using var reader = new StreamReader(gzip, Encoding.UTF8);
            return reader.ReadToEnd();
        }

        return null;
    }

    /// <summary>
    /// Treats the value as UTC without converting it: DateTime.SpecifyKind only relabels the kind,
    /// so a local time is read as if it were UTC. A value one minute past the Unix epoch gives 60;
    /// null gives null, which leaves that field out of the kline request.
    /// </summary>
    internal static long? ToEpochSeconds(DateTime? value) =>
        value.HasValue
            ? new DateTimeOffset(DateTime.SpecifyKind(value.Value, DateTimeKind.Utc)).ToUnixTimeSeconds()
            : null;
}
