/*
 * Wraps one websocket connection of the Websocket.Client library. The constructor validates the
 * URL, stores either the trade handler or the four user-data handlers, and starts Connect, which
 * opens the socket, optionally sends a login and then sends the subscribe body. After any later
 * reconnect, the same two messages are sent again. Each received frame goes to ExecuteCallback,
 * which cuts off the envelope text, parses the rest by TYPE and hands depth messages to
 * DepthMessageHandler. Close stops the socket and its timer.
 */
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitStamp.Models;
using Quasania.Core.DataProviders.BitStamp.Models.Response;
using Quasania.Core.DataProviders.BitStamp.WebSockets.Response;
using Websocket.Client;
using Timer = System.Threading.Timer;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets
{
    public sealed class WebSocketInstance : IDisposable
    {
        /// <summary>
        /// Chooses how ExecuteCallback parses frames: '\0' as depth messages and '\x0002' as
        /// trades. Any other value makes every frame throw inside the catch there.
        /// </summary>
        private char TYPE;

        private BitStampWebSocketMessage MESSAGE;

        private WebSocketMessageHandler<BitStampWebSocketResponseWrapper<TradesResponseItem>>
            tradesCallback;

        private WebsocketClient TRADES_WEBSOCKET;

        /// <summary>
        /// Serialized again on every read, so each reconnect sends the message as it stands at that
        /// time.
        /// </summary>
        private string SUBSCRIBE_BODY => JsonConvert.SerializeObject(MESSAGE);

        private UserDataWebSocketMessages callbacks;
        private readonly string apiKey;
        private readonly string apiSecret;

        private Uri URL;
        private Timer KEEP_CONNECTION_ALIVE_TIMER;
        private readonly BitStampClient cryptoClient;
        private CancellationTokenSource cts;
        private bool disposed;
        private bool m_Abort;
        private bool m_Connected;


        internal WebSocketInstance(BitStampClient cryptoClient, char type, BitStampWebSocketMessage message,
            WebSocketMessageHandler<BitStampWebSocketResponseWrapper<TradesResponseItem>> callback,
            string URL, string key, string secret)
        {
            this.cryptoClient = cryptoClient;
            this.TYPE = type;
            this.MESSAGE = message;
            ValidateURL(URL);
            this.apiKey = key;
            this.apiSecret = secret;
            this.tradesCallback = callback;

            cts = new CancellationTokenSource();

            // A login is sent whenever a key is given. DisposableBitStampWebSocketClient never
            // passes null, so its sockets always send one.
            Connect(key != null);
        }

        internal WebSocketInstance(BitStampClient cryptoClient, char type, BitStampWebSocketMessage message,
            WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampDepthResponse>> depthHandler,
            WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>> orderCreatedHandler,
            WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>> orderChangedHandler,
            WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>> orderDeletedHandler,
            string URL, string key, string secret)
        {
            this.cryptoClient = cryptoClient;
            this.TYPE = type;
            this.MESSAGE = message;
            ValidateURL(URL);
            this.apiKey = key;
            this.apiSecret = secret;
            // The handlers are copied into a new object, so later changes to the client's own
            // handler object do not reach this socket.
            this.callbacks = new UserDataWebSocketMessages
            {
                DepthMessageHandler = depthHandler,
                OrderCreatedMessageHandler = orderCreatedHandler,
                OrderChangedMessageHandler = orderChangedHandler,
                OrderDeletedMessageHandler = orderDeletedHandler
            };

            cts = new CancellationTokenSource();

            Connect(key != null);
        }

        /// <summary>
        /// disposed is set only after Close returns, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            try
            {
                Close();

                disposed = true;
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Stops the keep-alive timer with Change(-1, -1), which disables it, and disposes the
        /// library client, which ends its reconnects; errors are swallowed.
        /// </summary>
        public async void Close()
        {
            try
            {
                cts.Cancel();
                m_Connected = false;
                m_Abort = true;

                if (KEEP_CONNECTION_ALIVE_TIMER != null)
                {
                    KEEP_CONNECTION_ALIVE_TIMER.Change(-1, -1);
                    KEEP_CONNECTION_ALIVE_TIMER = null;
                }

                TRADES_WEBSOCKET?.Dispose();
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Only absolute, well-formed URLs pass. Null throws ArgumentNullException and anything
        /// else throws ArgumentException, both from the constructor.
        /// </summary>
        private void ValidateURL(string URL)
        {
            if (URL == null)
            {
                throw new ArgumentNullException(nameof(URL));
            }
            else
            {
                if (!Uri.IsWellFormedUriString(URL, UriKind.Absolute))
                {
                    throw new ArgumentException("URL is Invalid");
                }

                this.URL = new Uri(URL);
            }
        }

        /// <summary>
        /// Being async void, it lets the constructor return before the socket is open. Any failure
        /// here, including a start that leaves IsRunning false, is swallowed with no report to the
        /// caller.
        /// </summary>
        private async void Connect(bool isAuthenticated)
        {
            try
            { 
                TRADES_WEBSOCKET = new WebsocketClient(URL);
                // The library reconnects when no message arrives for 240 seconds. Those reconnects
                // resend the optional login and the subscribe body.
                TRADES_WEBSOCKET.ReconnectTimeout = TimeSpan.FromSeconds(240);

                TRADES_WEBSOCKET.ReconnectionHappened.Subscribe(info =>
                {
                    LogController.Print($"Type: {info.Type}");
                    // The initial connection is skipped here because the code after Start sends
                    // the login and subscribe itself; later reconnects queue them with Send.
                    if (info.Type != ReconnectionType.Initial)
                    {
                        if (isAuthenticated)
                        {
                            TRADES_WEBSOCKET.Send(GetAuthenticationMessage());
                        }

                        TRADES_WEBSOCKET.Send(SUBSCRIBE_BODY);
                    }
                });
                
                TRADES_WEBSOCKET.DisconnectionHappened.Subscribe(info =>
                {
                    LogController.Print($"Disconnect Status: {info.Exception?.Message}");
                });
                
                TRADES_WEBSOCKET.MessageReceived.Subscribe(ExecuteCallback);

                await TRADES_WEBSOCKET.Start();

                if (!TRADES_WEBSOCKET.IsRunning)
                {
                    throw new Exception("WebSocket failure");
                }

                if (isAuthenticated)
                {
                    // SendInstant sends at once rather than through the library's send queue, so
                    // the login goes out before the subscribe body.
                    await TRADES_WEBSOCKET.SendInstant(GetAuthenticationMessage()).ConfigureAwait(false);
                }

                await TRADES_WEBSOCKET.SendInstant(SUBSCRIBE_BODY).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// The login carries the API key and the current Unix time in milliseconds, as text.
        /// </summary>
        private string GetAuthenticationMessage()
        {
            // The milliseconds since 1970 are taken from UTC time.
            TimeSpan timeStart = DateTime.UtcNow - new DateTime(1970, 1, 1);
            double milliseconds = timeStart.TotalMilliseconds;

            var authRequest = new AuthRequestMessage
            {
                Op = "login", Args = new LoginMessage { ApiKeyId = apiKey, Message = milliseconds.ToString() }
            };
            
            return JsonConvert.SerializeObject(authRequest);
        }

        /// <summary>
        /// Cuts a fixed 13-character prefix and 3-character suffix from the frame before parsing.
        /// Text frames are read from Text, binary frames from Binary.
        /// </summary>
        private void ExecuteCallback(ResponseMessage message)
        {
            try
            {
                // Frames shorter than 16 characters make Substring throw, and the catch drops
                // them. For example, a 20-character frame keeps the 4 characters between the cuts.
                string messageStr = (message.Text ?? Encoding.ASCII.GetString(message.Binary)).Substring(13);
                messageStr = messageStr.Substring(0, messageStr.Length - 3);

                // A payload of exactly "unrecognized_order_id" is dropped without parsing.
                if (messageStr != "unrecognized_order_id")
                {
                    switch (TYPE)
                    {
                        case '\0':
                        {
                            // The parsed wrapper goes to DepthMessageHandler. If that handler is
                            // null or throws, the catch below swallows the exception.
                            var parsedMessage =
                                  JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<BitStampDepthResponse>>(messageStr);
                            this.callbacks.DepthMessageHandler(parsedMessage);

                            break;
                        }
                        case '\x0002':
                        {
                            var parsedMessage =
                                  JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<TradesResponseItem>>(
                                        messageStr);
                            break;
                        }
                        // Any other TYPE throws, and the catch below swallows that too, so the
                        // frame is lost.
                        default:
                            throw new ArgumentOutOfRangeException(nameof(messageStr), messageStr, null);
                    }
                }
            }
            catch (Exception exception)
            {
            }
        }
    }
}
