/*
 * Opens and keeps alive OKX WebSocket connections, each known by a Guid, and hands their messages
 * to typed callbacks. Public Connect methods create a socket through CreateWebSocketConnection,
 * which wires the open, message, error and close events, registers the socket and connects it.
 * Private streams then get a signed login and subscribe requests, which must come after creation
 * because both look the socket up in ActiveWebSockets. Every subscribe JSON is kept per Id, and
 * each OnOpen replays the login and those requests, so a reconnected socket gets its channels
 * back. Incoming JSON is routed by its arg.channel, a 25 second ping keeps sockets alive, and
 * errors or abnormal closes feed TryReconnect.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Okx.Models.WebSockets;
using Quasania.Core.DataProviders.Okx.Enums;
using MarketType = Quasania.Core.DataProviders.Okx.Enums.MarketType;
using Quasania.Core.DataProviders.Utility;
using WebSocketSharp;
using Timer = System.Timers.Timer;

namespace Quasania.Core.DataProviders.Okx.WebSockets;

public class AbstractOkxWebSocketClient
{
    /// <summary>
    /// TLS 1.2 only; CreateWebSocketConnection applies it to every socket's SslConfiguration.
    /// </summary>
    protected SslProtocols SupportedProtocols => _sslProtocols;
    /// <summary>
    /// Sockets still managed, keyed by Id. CloseWebSocketInstance removes an entry, and both the
    /// private subscribe methods and a delayed reconnect treat a missing entry as a socket that is
    /// gone.
    /// </summary>
    protected Dictionary<Guid, OkxWebSocket> ActiveWebSockets;
    /// <summary>
    /// Every socket created, in creation order; nothing in this class removes from it.
    /// </summary>
    protected List<OkxWebSocket> AllSockets;
    protected readonly OkxClient OkxClient;
    /// <summary>
    /// Holds the most recently created ping timer; per-socket timers live in _pingTimers.
    /// </summary>
    private Timer? pingTimer;
    private readonly Dictionary<Guid, Timer> _reconnectTimers = new Dictionary<Guid, Timer>();
    /// <summary>
    /// One ping timer per socket Id. StartPing replaces and disposes an existing one, because
    /// OnOpen runs again after each reconnect.
    /// </summary>
    private readonly Dictionary<Guid, Timer> _pingTimers = new Dictionary<Guid, Timer>();
    /// <summary>
    /// Ids with a retry already scheduled by TryReconnect. It is locked because socket events and
    /// delayed tasks reach it from other threads.
    /// </summary>
    private readonly HashSet<Guid> _pendingReconnects = new HashSet<Guid>();
    /// <summary>
    /// Ids that have sent a login, so ResendSubscriptions logs them in again before replaying their
    /// subscriptions.
    /// </summary>
    private readonly HashSet<Guid> _loginSockets = new HashSet<Guid>();
    /// <summary>
    /// Serialized subscribe requests per Id, in send order, replayed unchanged on every OnOpen.
    /// </summary>
    private readonly Dictionary<Guid, List<string>> _subscribeRequests = new Dictionary<Guid, List<string>>();
    
    private const int MaxReconnectDelayInSeconds = 3;
    /// <summary>
    /// Wait before each reconnect try; with at most 3 tries in a row, they are spaced at least one
    /// second apart.
    /// </summary>
    private const int ReconnectDelayInMilliseconds = 1000;
    
    private readonly SslProtocols _sslProtocols = SslProtocols.Tls12;
    /// <summary>
    /// Tries since the last successful open, per Id. OnOpen sets it to 0 and TryReconnect adds one
    /// per scheduled retry.
    /// </summary>
    private Dictionary<Guid, int> reconnectAttempts = new Dictionary<Guid, int>();
    
    public AbstractOkxWebSocketClient(OkxClient okxClient)
    {
        OkxClient = okxClient;
        ActiveWebSockets = new Dictionary<Guid, OkxWebSocket>();
        AllSockets = new List<OkxWebSocket>();
    }

    public Guid ConnectToTradesWebSocket(WebSocketMessageHandler<OkxTradeResponse> messageEventHandler, string symbol, bool isTestMode)
    {
        Guard.AgainstNullOrEmpty(symbol, nameof(symbol));
        
        // The trade callback is wrapped in a fresh UserDataWebSocketMessages so the shared routing
        // in OnMessage reaches it through its trades case.
        UserDataWebSocketMessages receiveMessages = new UserDataWebSocketMessages();
        receiveMessages.TradeMessageHandler = messageEventHandler;
        
        var id = Guid.NewGuid();
        CreateWebSocketConnection(OkxEndpoints.WebSocket.GetPublicStream().Uri, id, receiveMessages, MarketType.Futures);
        
        LogController.Print("Subscribing to " + id.ToString());
        // Subscribe runs after CreateWebSocketConnection has registered the socket; called before,
        // its ActiveWebSockets lookup would throw.
        Subscribe(id, symbol);
        return id;
    }

    public Guid ConnectToDepthWebSocket(
        UserDataWebSocketMessages messageEventHandler,
        string symbol,
        bool isTestMode,
        MarketType mt)
    {
        Guard.AgainstNullOrEmpty(symbol, nameof(symbol));
        
        var id = Guid.NewGuid();
        
        CreateWebSocketConnection(OkxEndpoints.WebSocket.GetPublicStream().Uri, id, messageEventHandler, mt);
        
        LogController.Print("Subscribing to " + id.ToString());
        
        // The mt value is captured by this socket's message handler and stamped onto every depth
        // message it receives.
        SubscribeToDepth(id, symbol);
        return id;
    }
    
    public void SubscribeToDepth(Guid websocketId, string symbol)
    {
        // The indexer throws KeyNotFoundException for an unknown Id, even when symbol is empty.
        var socket = ActiveWebSockets[websocketId];
        
        // An empty or null symbol sends nothing and remembers nothing.
        if (!string.IsNullOrEmpty(symbol))
        {
            var request = new OkxSubscribeRequest()
            {
                Id = websocketId.ToString(),
                Operation = "subscribe",
                Args = new List<OkxSubscribeArg>()
                {
                    new OkxSubscribeArg()
                    {
                        Channel = "books5",
                        InstrumentId = symbol
                    }
                }
            };

            var jsonRequest = JsonConvert.SerializeObject(request);

            // Remembered before sending, so a send that throws still leaves the request to be
            // replayed on the next OnOpen.
            RememberSubscribe(websocketId, jsonRequest);
            socket.Send(jsonRequest);
            LogController.Print("OKX Zone, SubscribeToDepth Request: " + symbol);
            
        }
    }
      
    public void Subscribe(Guid websocketId, string symbol)
    {
        // Same lookup and empty-symbol rule as SubscribeToDepth, here for the trades channel.
        var socket = ActiveWebSockets[websocketId];
        
        if (!string.IsNullOrEmpty(symbol))
        {
            var request = new OkxSubscribeRequest()
            {
                Id = websocketId.ToString(),
                Operation = "subscribe",
                Args = new List<OkxSubscribeArg>()
                {
                    new OkxSubscribeArg()
                    {
                        Channel = "trades",
                        InstrumentId = symbol
                    }
                }
            };

            var jsonRequest = JsonConvert.SerializeObject(request);
                    
            RememberSubscribe(websocketId, jsonRequest);
            socket.Send(jsonRequest);
        }
    }

    // Connection to Websocket and Subscribe to channels
    // Subscribe to Orders channel
    public Guid ConnectToOrdersDataWebSocket(UserDataWebSocketMessages messageEventHandler,string instType)
    {
        // The orders socket is logged in and subscribed straight after creation. LoginToWebSocket
        // also marks the Id, so reconnects log in again.
        var websocketId = Guid.NewGuid();
        CreateWebSocketConnection(OkxEndpoints.WebSocket.GetPrivateStream().Uri, websocketId, messageEventHandler, MarketType.Futures);
        LogController.Print("OKX Zone, ConnectToOrdersDataWebSocket websocketId: " + websocketId.ToString());
        LoginToWebSocket(websocketId);
        SubscribeToPrivateChannel(websocketId, "orders",instType);
        
        // Subscribe to AlgoOrder channel
        var websocketIdAlgo = ReverseGuid(websocketId);
        // The algo socket's Id is ReverseGuid of the returned Id, so callers keep one Id and
        // CloseWebSocketInstance can find the second socket from it.
        CreateWebSocketConnection(OkxEndpoints.WebSocket.GetPrivateStream().Uri, websocketIdAlgo, messageEventHandler, MarketType.Futures);
        LoginToWebSocket(websocketIdAlgo);
        // The algo subscription always uses "ANY" rather than the caller's instType.
        SubscribeToPrivateChannel(websocketIdAlgo, "orders-algo","ANY");
        return websocketId;
    }

    // Subscribe to account and positions channels
    public Guid ConnectToAccountDataWebSocket(UserDataWebSocketMessages messageEventHandler,string instType)
    {
        var websocketId = Guid.NewGuid();
        CreateWebSocketConnection(OkxEndpoints.WebSocket.GetPrivateStream().Uri, websocketId, messageEventHandler,  MarketType.Futures);
        LogController.Print("OKX Zone, ConnectToAccountDataWebSocket websocketId: " + websocketId.ToString());
        LoginToWebSocket(websocketId);
        // Both channels share one socket and one login. Each SubscribeToPrivateChannel call sleeps
        // 100 ms first, so this method blocks for at least 200 ms.
        SubscribeToPrivateChannel(websocketId, "account",instType);
        SubscribeToPrivateChannel(websocketId, "positions",instType);
        return websocketId;
    }
    
    public Guid ConnectToAlgoOrderWebSocket(UserDataWebSocketMessages messageEventHandler,string instrumentType)
    {
        var websocketId = Guid.NewGuid();
        // Only "SWAP" maps to Futures; any other value, including null, gives Spot. The value only
        // reaches the books5 stamping in OnMessage.
        var marketType = instrumentType == "SWAP" ? MarketType.Futures : MarketType.Spot;
        // This socket uses the business stream, unlike the orders-algo socket that
        // ConnectToOrdersDataWebSocket opens on the private stream.
        CreateWebSocketConnection(OkxEndpoints.WebSocket.GetBusinessStream().Uri, websocketId, messageEventHandler, marketType);
        LogController.Print("OKX Zone, ConnectToAlgoOrderWebSocket websocketId: " + websocketId.ToString());
        LoginToWebSocket(websocketId);
        SubscribeToAlgoOrderChannel(websocketId, "orders-algo", instrumentType);
        return websocketId;
    }
    
    public void SubscribeToPrivateChannel(Guid websocketId, string channel, string instType)
    {
        // Puts at least 100 ms between the login sent just before and this subscribe, blocking the
        // calling thread.
        Thread.Sleep(100); // Brief delay
        
        // Unlike Subscribe, an unknown Id raises a plain Exception, and a blank channel or
        // instType throws before anything is sent.
        if (!ActiveWebSockets.TryGetValue(websocketId, out var socket))
            throw new Exception($"WebSocket with ID {websocketId} not found");
        
        if (string.IsNullOrWhiteSpace(channel))
            throw new ArgumentException("Channel is not bo be emptey", nameof(channel));
        
        if (string.IsNullOrWhiteSpace(instType))
            throw new ArgumentException("INselment Type is not bo be emptey", nameof(instType));
        
        // Private channels filter by InstrumentType rather than InstrumentId.
        var request = new OkxSubscribeRequest
        {
            Id = websocketId.ToString(),
            Operation = "subscribe",
            Args = new List<OkxSubscribeArg>
            {
                new OkxSubscribeArg
                {
                    Channel = channel,
                    InstrumentType = instType
                }
            }
        };
       
        socket.Send(JsonConvert.SerializeObject(request));
        
        // The request is serialized twice; both strings are the same JSON, and the remembered one
        // is what OnOpen replays.
        RememberSubscribe(websocketId, JsonConvert.SerializeObject(request));
      LogController.Print($"Sent Request to SubscribeToPrivateChannel: {channel} " +
                                 $"| Type: {instType} " +
                                 $"| WS ID: {websocketId}");
    }
    
    public void SubscribeToAlgoOrderChannel(Guid websocketId, string channel, string instType)
    {
        // Behaves like SubscribeToPrivateChannel but has no checks on channel or instType, so
        // blank values are sent as given.
        Thread.Sleep(100); // Brief delay
        
        if (!ActiveWebSockets.TryGetValue(websocketId, out var socket))
            throw new Exception($"WebSocket with ID {websocketId} not found");
        
        var request = new OkxSubscribeRequest
        {
            Id = websocketId.ToString(),
            Operation = "subscribe",
            Args = new List<OkxSubscribeArg>
            {
                new OkxSubscribeArg
                {
                    Channel = channel,
                    InstrumentType = instType
                }
            }
        };
       
        socket.Send(JsonConvert.SerializeObject(request));
        
        RememberSubscribe(websocketId, JsonConvert.SerializeObject(request));
        LogController.Print($"Sent Request to SubscribeToAlgoOrderChannel: {channel} " +
                             $"| Type: {instType} " +
                             $"| WS ID: {websocketId}");
    }
    private void LoginToWebSocket(Guid websocketId)
    {
        if (!ActiveWebSockets.TryGetValue(websocketId, out var socket))
            throw new Exception($"WebSocket with ID {websocketId} not found");
        
        // Recorded before sending, so even if the send below fails, the Id is still logged in on
        // the next OnOpen.
        lock (_loginSockets)
        {
            _loginSockets.Add(websocketId);
        }
        
        try
        {
            // The signed text is the Unix seconds value followed by GET/users/self/verify; for a
            // timestamp of 1000 it is "1000GET/users/self/verify".
            var timestamp = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
            var message = timestamp+"GET/users/self/verify";
            // A null SecretKey makes the UTF-8 encoding throw, and the empty catch below drops it,
            // so no login is sent and nothing is logged.
            var signature = CreateSignature(message, OkxClient.SecretKey!);

            var loginRequest = new
            {
                op = "login",
                args = new[]
                {
                    new OkxLoginArg
                    {
                        ApiKey = OkxClient.ApiKey!,
                        Passphrase = OkxClient.Passphrase!,
                        Timestamp = timestamp,
                        Sign = signature
                    }
                }
            };
            var jsonRequest = JsonConvert.SerializeObject(loginRequest);
            socket.Send(jsonRequest);
            LogController.Print($"Login request sent for WebSocket {socket.Id}");

        }
        catch (Exception)
        {
        }
    }
    
    /// <summary>
    /// Called by ResendSubscriptions on reconnect. It builds the same login with an anonymous
    /// argument object and takes the socket directly, so it does no Id lookup and does not touch
    /// _loginSockets.
    /// </summary>
    private void LoginToWebSocketUserInfo(OkxWebSocket socket)
    {
        try
        {
            var timestamp = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
            var message = timestamp+"GET/users/self/verify";
            var signature = CreateSignature(message, OkxClient.SecretKey!);

            var loginRequest = new
            {
                op = "login",
                args = new[]
                {
                    new
                    {
                        apiKey = OkxClient.ApiKey,
                        passphrase = OkxClient.Passphrase,
                        timestamp = timestamp,
                        sign = signature
                    }
                }
            };
            var jsonRequest = JsonConvert.SerializeObject(loginRequest);
            
            socket.Send(jsonRequest);
            LogController.Print($"Login request sent for WebSocket {socket.Id}");
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// info defaults to null and only travels into the connection-status callbacks.
    /// </summary>
    private Guid CreateWebSocketConnection(Uri uri, Guid id, UserDataWebSocketMessages messageHandler, MarketType marketType = MarketType.Spot,
    SymbolInfo? info = null)
    {
        var websocket = new OkxWebSocket(uri.AbsoluteUri, id);
        websocket.SslConfiguration.EnabledSslProtocols = SupportedProtocols;

        websocket.OnOpen += (sender, e) =>
        {
            // Resetting here is what gives a recovered socket a full budget of 3 retries again.
            if (reconnectAttempts.ContainsKey(websocket.Id))
            {
                reconnectAttempts[websocket.Id] = 0;
            }
            else
            {
                reconnectAttempts.Add(websocket.Id, 0);
            }
            LogController.Print($"WebSocket connected for Id: {websocket.Id}");
            messageHandler.ConnectionStatusHandler?.Invoke(new OkxConnectionStatusResponse()
            {
                Status = WebsocketConnectionStatus.Connected,
                SymbolInfo = info,
                Message = "Connected successfully"
            });
            // Replays login and subscriptions, then starts a fresh ping timer. If nothing has been
            // remembered for the Id yet, the replay returns early.
            ResendSubscriptions(websocket);
            StartPing(websocket);
        };

        websocket.OnMessage += (sender, e) =>
        {
            // Empty or whitespace-only frames are ignored.
            var message = e.Data?.Trim();
            if (string.IsNullOrEmpty(message))
                return;
            
            // "pong" is the plain-text answer to the "ping" sent by StartPing, so it never reaches
            // JSON parsing.
            if(message == "pong") return;

            // Parse or deserialization errors, and exceptions thrown by callbacks, are caught
            // below and the message is dropped without logging.
            try
            {
                var data = JObject.Parse(message);

                // Subscribe acknowledgements and error events are logged and stop here; other
                // events fall through to the channel check.
                string? eventType = data["event"]?.ToString();
                if (eventType == "subscribe")
                {
                    var arg = data["arg"];
                    var channel = arg?["channel"]?.ToString();
                    
                    LogController.Print("OKX Zone, Subscribed to channel: "+websocket.Id+" | channel: "+ channel);
                    return;
                }

                if (eventType == "error")
                {
                    string? errorMessage = data["msg"]?.ToString();
                    LogController.Print($"WebSocket error for Id: {websocket.Id}, Code: {errorMessage}");
                    return;
                }
                
                // Data pushes carry arg.channel; anything without it, such as other event replies,
                // is dropped.
                var channelname = data["arg"]?["channel"]?.ToString();
                if (string.IsNullOrEmpty(channelname))
                {
                    return;
                }

                switch (channelname)
                {
                    case "trades":
                        var tradeResponse = JsonConvert.DeserializeObject<OkxTradeResponse>(message);
                        messageHandler.TradeMessageHandler?.Invoke(tradeResponse);
                        break;
                    case "books5":
                        var depthResponse = JsonConvert.DeserializeObject<OkxDepthResponse>(message);
                        // Stamps the market type given at creation, so depth consumers can tell
                        // futures books from spot books.
                        depthResponse.Arg.MarketType = marketType;
                        messageHandler.DepthMessageHandler?.Invoke(depthResponse);
                        break;
                    case "orders":
                    // Both channels deserialize to OkxOrderResponse and share
                    // OrdersMessageHandler. This is how the paired orders and orders-algo sockets
                    // report through one callback.
                    case "orders-algo":
                        var orderResponse = JsonConvert.DeserializeObject<OkxOrderResponse>(message);
                        messageHandler.OrdersMessageHandler?.Invoke(orderResponse);
                        break;
                    case "amend-order":
                        var amendOrderResponse = JsonConvert.DeserializeObject<OkxOrderResponse>(message);
                        messageHandler.AmendOrderMessageHandler?.Invoke(amendOrderResponse);
                        break;
                    case "positions":
                        var responsePosition = JsonConvert.DeserializeObject<OkxPositionWebsocketResponse>(message);
                        messageHandler.PositionMessageHandler.Invoke(responsePosition);
                        break;
                    case "account":
                        var accountResponse = JsonConvert.DeserializeObject<OkxAccountResponse>(message);
                        messageHandler.AccountMessageHandler?.Invoke(accountResponse);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        };

        websocket.OnError += (sender, e) =>
        {
            // Reports Error status, stops this socket's ping and schedules a retry. If a close
            // event follows, its TryReconnect call is absorbed by the pending-retry check.
            LogController.Print($"WebSocket error for Id: {websocket.Id}, Code: {e.Message}");
            messageHandler.ConnectionStatusHandler?.Invoke(new OkxConnectionStatusResponse()
            {
                Status = WebsocketConnectionStatus.Error,
                SymbolInfo = info,
                Message = "Connection Error"
            });
            StopPing(websocket.Id);
            TryReconnect(websocket);
        };

        websocket.OnClose += (sender, e) =>
        {
            StopPing(websocket.Id);
            LogController.Print($"WebSocket closed for Id: {websocket.Id}, Reason: {e.Reason}, Code: {e.Code}");
            messageHandler.ConnectionStatusHandler?.Invoke(new OkxConnectionStatusResponse()
            {
                Status = WebsocketConnectionStatus.Error,
                SymbolInfo = info,
                Message = "Connection Closed"
            });
            // 1000 is the WebSocket normal-closure code, which CloseWebSocketInstance sends
            // through CloseStatusCode.Normal; any other code triggers a retry.
            if (e.Code != 1000)
            {
                TryReconnect(websocket);
            }

            StopPing(websocket.Id);
        };
        
        websocket.Log.Output = (d, _) =>
        {
            // Forwards only warnings and the missing-pong notice from the library's log.
            if (d.Level == LogLevel.Warn || d.Message.Contains("Not receive a pong from the server"))
                LogController.Print($"WebSocketSharp: {d.Message}");
        };

        // A reused Id keeps its first socket in ActiveWebSockets, while AllSockets still records
        // the new one.
        if (!ActiveWebSockets.ContainsKey(websocket.Id))
        {
            ActiveWebSockets.Add(websocket.Id, websocket);
        }

        AllSockets.Add(websocket);
        
        websocket.SslConfiguration.EnabledSslProtocols = SupportedProtocols;
        try
        {
            // WebSocketSharp's Connect blocks until the handshake succeeds or fails. A thrown
            // exception goes to TryReconnect, and the Id is returned either way.
            websocket.Connect();
        }
        catch(Exception ex)
        {
            LogController.Print($"ERROR Websocket: {ex.Message}");
            TryReconnect(websocket);
        }
        return websocket.Id;
    }

    /// <summary>
    /// Removing the Id first makes a second call for the same Id throw "not found". Reconnect
    /// paths check ActiveWebSockets before calling.
    /// </summary>
    public void CloseWebSocketInstance(Guid id, bool fromError = false)
    {
        if (ActiveWebSockets.ContainsKey(id))
        {
            var websocket = ActiveWebSockets[id];
            // Removed before Close, so the close event and any delayed retry both see the socket
            // as gone and do not reconnect it.
            ActiveWebSockets.Remove(id);
            // With fromError set, no close frame is sent and the paired socket is left open.
            if (!fromError)
            {
                websocket.Close(CloseStatusCode.Normal);
            }
            // ReverseGuid is its own inverse, so closing either socket of an orders pair also
            // closes the other. The recursive call finds the first socket already removed and
            // stops there.
            var algoId = ReverseGuid(id);
            if (!fromError && ActiveWebSockets.ContainsKey(algoId))
            {
                CloseWebSocketInstance(algoId);
            }
            if (_reconnectTimers.TryGetValue(id, out var reconnectTimer))
            {
                reconnectTimer.Stop();
                reconnectTimer.Dispose();
                _reconnectTimers.Remove(id);
            }
        }
        else
        {
            throw new Exception($"Web socket instance {id} not found!");
        }
    }

    public void UnsubscribeUserDataWebSocket(Guid id)
    {
        if (ActiveWebSockets.TryGetValue(id, out var websocket))
        {
            // Only the Id is checked here; the send itself happens only while the socket is alive.
            SendUserDataUnsubscribeMessage(id);
        }
        else
        {
            throw new Exception($"Web socket instance {id} not found!");
        }
    }

    private void SendUserDataUnsubscribeMessage(Guid id)
    {
        var websocket = ActiveWebSockets[id];
        // Only the orders channel is unsubscribed, and the request carries no Id and no instType.
        string[] channels = ["orders"];
        foreach (var channel in channels)
        {
            var unsubscribeRequest = JsonConvert.SerializeObject(new OkxSubscribeRequest()
            {
                Operation = "unsubscribe",
                Args = new List<OkxSubscribeArg>()
                {
                    new()
                    {
                        Channel = channel
                    }
                }
            });
            // A socket that is not alive is logged and skipped, not queued for later.
            if (websocket.IsAlive)
            {
                websocket.Send(unsubscribeRequest);
                LogController.Print($"Send unsubscribe request for: {channel}, WebSocket Id: {id}");
            }
            else
            {
                LogController.Print($"WebSocket send unsubscribe request failed with closed web socket, channel: " +
                                    $"{channel} web socket id: {id}");
            }
            
        }
    }
    
    private string CreateSignature(string message, string secretKey)
    {
        // HMAC-SHA256 keyed by the UTF-8 secret; the Base64 digest becomes the login sign field.
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey)))
        {
            var hashBytes = hmac.ComputeHash(Encoding.UTF8.GetBytes(message));
            return Convert.ToBase64String(hashBytes);
        }
    }
    
    /// <summary>
    /// Each socket's timer is kept by Id in _pingTimers, and StopPing(Guid) stops only that
    /// socket's timer. The pingTimer field still holds the most recently started one.
    /// </summary>
    private void StartPing(OkxWebSocket websocket)
    {
        // Fires every 25,000 ms on a thread-pool thread and repeats. It sends nothing while the
        // socket is not alive, and send errors are only logged.
        pingTimer = new Timer((int)TimeSpan.FromSeconds(25).TotalMilliseconds);
        pingTimer.Elapsed += (sender, e) =>
        {
            if (websocket != null && websocket.IsAlive)
            {
                try
                {
                    websocket.Send("ping");
                }
                catch (Exception ex)
                {
                    LogController.Print($"OKX Zone, Ping error: {ex.Message}");
                }
            }
        };
        lock (_pingTimers)
        {
            // The timer from a previous open of the same socket is stopped and disposed before
            // being replaced.
            if (_pingTimers.TryGetValue(websocket.Id, out var previousTimer))
            {
                previousTimer.Stop();
                previousTimer.Dispose();
            }
            _pingTimers[websocket.Id] = pingTimer;
        }
        pingTimer.Start();
    }
    private void StopPing()
    {
        // Stops only the timer held in pingTimer and leaves _pingTimers unchanged.
        pingTimer?.Stop();
    }
    private void StopPing(Guid websocketId)
    {
        lock (_pingTimers)
        {
            // A second call for the same Id finds nothing and does nothing, as when OnClose calls
            // it both before and after TryReconnect.
            if (_pingTimers.TryGetValue(websocketId, out var timer))
            {
                timer.Stop();
                timer.Dispose();
                _pingTimers.Remove(websocketId);
            }
        }
    }
    private void RememberSubscribe(Guid websocketId, string request)
    {
        lock (_subscribeRequests)
        {
            // Appends without checking for duplicates, so a request sent twice is replayed twice.
            if (!_subscribeRequests.TryGetValue(websocketId, out var requests))
            {
                requests = new List<string>();
                _subscribeRequests.Add(websocketId, requests);
            }
            requests.Add(request);
        }
    }
    private void ResendSubscriptions(OkxWebSocket websocket)
    {
        string[] requests;
        lock (_subscribeRequests)
        {
            if (!_subscribeRequests.TryGetValue(websocket.Id, out var list))
                return;
            // Copied under the lock so the sends below run without holding it.
            requests = list.ToArray();
        }

        bool needsLogin;
        lock (_loginSockets)
        {
            needsLogin = _loginSockets.Contains(websocket.Id);
        }

        // Logs in first and waits 100 ms, so the replayed private subscriptions follow the login.
        if (needsLogin)
        {
            LoginToWebSocketUserInfo(websocket);
            Thread.Sleep(100);
        }

        foreach (var request in requests)
        {
            websocket.Send(request);
        }
    }
    private Guid ReverseGuid(Guid originalGuid)
    {
        // Reverses the 16 bytes from ToByteArray. Reversing twice restores the original, which
        // gives a fixed pairing between an Id and its partner.
        byte[] bytes = originalGuid.ToByteArray();
        Array.Reverse(bytes);
        return new Guid(bytes);
    }
    
    /// <summary>
    /// Reconnect budget is counted per socket Id: each scheduled retry uses one attempt, and OnOpen resets the
    /// count to 0. The limit is MaxReconnectDelayInSeconds (3) taken as a count of tries, not a
    /// time, so after 3 failed tries in a row the socket is closed with fromError set, which skips
    /// sending a close frame.
    /// </summary>
    private void TryReconnect(OkxWebSocket websocket)
    {
        // A retry already scheduled for this socket covers this call as well.
        lock (_pendingReconnects)
        {
            if (_pendingReconnects.Contains(websocket.Id))
                return;
        }

        // A socket that never raised OnOpen gets an entry here, so a first Connect that fails is
        // retried like any other.
        if (!reconnectAttempts.ContainsKey(websocket.Id))
        {
            reconnectAttempts.Add(websocket.Id, 0);
        }
        if (reconnectAttempts.ContainsKey(websocket.Id) && 
            reconnectAttempts[websocket.Id] < MaxReconnectDelayInSeconds)
        {
            lock (_pendingReconnects)
            {
                _pendingReconnects.Add(websocket.Id);
            }
            // Starting from 0, successive calls schedule tries 1, 2 and 3. The next call finds 3,
            // which is not below 3, and goes to the close branch.
            reconnectAttempts[websocket.Id]++;
            LogController.Print($"OKX Zone, Reconnect Success" +
                                $" | Reconnect attempt: {reconnectAttempts[websocket.Id]}" +
                                $" | Try Smaller Than: {MaxReconnectDelayInSeconds}");
            
            Task.Delay(ReconnectDelayInMilliseconds).ContinueWith(_ =>
            {
                lock (_pendingReconnects)
                {
                    // Cleared before Connect so that events raised by this try can schedule the
                    // next one.
                    _pendingReconnects.Remove(websocket.Id);
                }
                try
                {
                    // Skipping Connect when the socket is already alive or was closed keeps a late
                    // retry from reconnecting a socket that recovered or was let go meanwhile.
                    if (!websocket.IsAlive && ActiveWebSockets.ContainsKey(websocket.Id))
                    {
                        websocket.Connect();
                    }
                }
                catch (Exception ex)
                {
                    LogController.Print($"OKX Zone, Reconnect attempt: " +
                                        $"{reconnectAttempts[websocket.Id]}, error: {ex.Message}");
                    
                    // When the third try throws, the socket is closed at once instead of waiting
                    // for another event to reach the close branch.
                    if (reconnectAttempts[websocket.Id] >= MaxReconnectDelayInSeconds &&
                        ActiveWebSockets.ContainsKey(websocket.Id))
                    {
                        LogController.Print($"OKX Zone, stoping websocket");
                        CloseWebSocketInstance(websocket.Id, true);
                    }
                }
            });
        }
        else
        {
            // Budget spent: the socket is closed without a close frame if it is still registered.
            LogController.Print($"OKX Zone, Max reconnect attempts");
            if (ActiveWebSockets.ContainsKey(websocket.Id))
            {
                CloseWebSocketInstance(websocket.Id, true);
            }
        }
    }
}
