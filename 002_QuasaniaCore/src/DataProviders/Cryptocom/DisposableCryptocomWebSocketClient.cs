using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.WebSockets;
using Quasania.Core.DataProviders.Cryptocom.Models.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.Response.Base;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base;
using Quasania.Core.DataProviders.Cryptocom.Websockets;

namespace Quasania.Core.DataProviders.Cryptocom
{
    /// <summary>
    /// Adds IDisposable to the base client so it can be used in a using block. Construction is
    /// passed to the base.
    /// </summary>
    /// <remarks>
    /// Besides the base client's sockets (addressed by their Guid), it can own one user-API socket
    /// built from WebSocket2Settings: Start connects it, every text frame goes to MessageReceived,
    /// and ConnectionLost is called when it closes. Requests sent on either kind of socket carry a
    /// request id; the answer with that id completes the request instead of going to the message
    /// handlers.
    /// </remarks>
    public class DisposableCryptocomWebSocketClient : AbstractCryptocomWebSocketClient
        , IDisposable, ICryptocomWebSocketClient
    {
        private const int DefaultRequestTimeout = 5000;

        private readonly WebSocket2Settings _settings;
        private readonly bool _autoReconnect;
        private readonly Guid _id = Guid.NewGuid();
        private readonly ConcurrentDictionary<long, TaskCompletionSource<string>> _requests = new();
        private readonly SemaphoreSlim _sendLock = new(1, 1);
        // The base client's own requests (auth, subscriptions) use id 1.
        private long _lastRequestId = 1;

        public DisposableCryptocomWebSocketClient(CryptocomClient cryptocomClient)
            : base(cryptocomClient)
        {
        }

        /// <summary>
        /// A client of one user-API socket. Without autoReconnect a lost connection is only
        /// reported through ConnectionLost.
        /// </summary>
        public DisposableCryptocomWebSocketClient(WebSocket2Settings settings, bool autoReconnect)
            : base(null)
        {
            _settings = settings;
            _autoReconnect = autoReconnect;
        }

        /// <summary>
        /// The user-API socket; a new one on every Start.
        /// </summary>
        public ClientWebSocket Client { get; private set; }

        public Func<string, Task> MessageReceived { get; set; }

        public Action<WebSocketCloseStatus?> ConnectionLost { get; set; }

        /// <summary>
        /// The handlers that subscription data of the user-API socket goes to.
        /// </summary>
        public UserDataWebSocketMessages Messages { get; set; }

        private int RequestTimeout => _settings?.Timeout ?? DefaultRequestTimeout;

        #region User-API socket

        public async Task Start()
        {
            Client = new ClientWebSocket();
            using (var timeout = new CancellationTokenSource(_settings.Timeout))
            {
                await Client.ConnectAsync(_settings.Url, timeout.Token);
            }

            _ = Task.Run(() => Receive(Client));
        }

        /// <summary>
        /// Answers to this client's requests complete them; the rest goes to Messages.
        /// </summary>
        public Task HandleMessageAsync(string message)
        {
            HandleMessage(message, Messages, text => _ = SendAsync(text));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Signs in on the user-API socket (public/auth). The result carries the socket's id; its
        /// Assignment is subscribed once the exchange accepted the keys.
        /// </summary>
        public async Task<IncomeWebSocketMessageAssignment> Authenticate(string apiKey, string secretKey)
        {
            var id = NextRequestId();
            var nonce = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var payload = new WebsocketPrivateRequestPayload
            {
                Id = id,
                Method = CryptocomWebSocketCommands.Authenticate,
                Nonce = nonce,
                ApiKey = apiKey,
                Signature = Sign(secretKey, $"{CryptocomWebSocketCommands.Authenticate}{id}{apiKey}{nonce}")
            };

            return ToAssignment(id, await RequestAsync<GetResponse<object>>(id, payload, text => SendAsync(text)));
        }

        public Task SubscribeToBalances()
        {
            return SubscribeAsync(CryptocomWebSocketCommands.SubscribeUserBalance);
        }

        public Task SubscribeToPositions()
        {
            return SubscribeAsync(CryptocomWebSocketCommands.SubscribeUserPositionBalance);
        }

        public Task SubscribeToOrders()
        {
            return SubscribeAsync(CryptocomWebSocketCommands.SubscribeUserOrder);
        }

        /// <summary>
        /// Sends a new order on the signed-in user-API socket; a request without an id gets the
        /// next one.
        /// </summary>
        public async Task<IncomeWebSocketMessageAssignment> CreateOrder(BaseApiRequest<SubmitOrderRequest> request)
        {
            if (request.Id == 0)
            {
                request.Id = (int)NextRequestId();
            }

            request.Method ??= CryptocomEndpoints.CreateOrdersMethodName;
            request.Nonce = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

            return ToAssignment(request.Id, await RequestAsync<GetResponse<object>>(request.Id, request, text => SendAsync(text)));
        }

        private async Task Receive(ClientWebSocket socket)
        {
            var buffer = new byte[8192];
            var text = new StringBuilder();
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    var result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }

                    text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                    if (result.EndOfMessage)
                    {
                        var message = text.ToString();
                        text.Clear();
                        if (MessageReceived != null)
                        {
                            await MessageReceived(message);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A broken connection ends the loop like a close frame.
            }

            ConnectionLost?.Invoke(socket.CloseStatus);
            if (_autoReconnect)
            {
                await Start();
            }
        }

        private Task SubscribeAsync(string channel)
        {
            var message = new WebsocketRequestPayload
            {
                Id = NextRequestId(),
                Method = CryptocomWebSocketCommands.Subscribe,
                Params = new WebsocketRequestPayloadParams { Channels = new List<string> { channel } },
                Nonce = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };

            return SendAsync(JsonConvert.SerializeObject(message));
        }

        private async Task SendAsync(string text)
        {
            await _sendLock.WaitAsync();
            try
            {
                await Client.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        private IncomeWebSocketMessageAssignment ToAssignment(long requestId, GetResponse<object> answer)
        {
            var assignment = new IncomeWebSocketMessageAssignment(_id, requestId);
            if (answer != null)
            {
                assignment.Code = answer.Code;
                assignment.Message = answer.Message;
                assignment.State.IsSubscribed = answer.Code == 0;
            }

            return assignment;
        }

        private static string Sign(string secretKey, string text)
        {
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey ?? string.Empty));
            return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        #endregion

        #region Requests on the base client's sockets

        /// <summary>
        /// Sends a new order on the signed-in private socket socketId and returns the answer.
        /// </summary>
        public Task<BaseApiResponse<CreateOrderResponse>> CreateOrderWebSocketRequestAsync(Guid socketId, CreateOrderRequest request, bool isAdvanced)
        {
            var method = isAdvanced ? CryptocomEndpoints.CreateOrdersAdvancedMethodName : CryptocomEndpoints.CreateOrdersMethodName;
            return SendOnSocketAsync<CreateOrderRequest, CreateOrderResponse>(socketId, method, request);
        }

        /// <summary>
        /// Sends an amendment on the signed-in private socket socketId and returns the answer.
        /// </summary>
        public Task<BaseApiResponse<CreateOrderResponse>> AmendOrderWebSocketRequestAsync(Guid socketId, ModifyOrderRequest request, bool isAdvanced)
        {
            var method = isAdvanced ? CryptocomEndpoints.AmendOrdersAdvancedMethodName : CryptocomEndpoints.AmendOrdersMethodName;
            return SendOnSocketAsync<ModifyOrderRequest, CreateOrderResponse>(socketId, method, request);
        }

        /// <summary>
        /// Asks the exchange to cancel the account's orders when the private socket socketId
        /// closes.
        /// </summary>
        public Task EnableCancelOnDisconnect(Guid socketId)
        {
            return SendOnSocketAsync<WebsocketRequestPayloadParams, object>(socketId, CryptocomWebSocketCommands.CancelOnDisconnect,
                new WebsocketRequestPayloadParams { Scope = "CONNECTION" });
        }

        private Task<BaseApiResponse<TResult>> SendOnSocketAsync<TParams, TResult>(Guid socketId, string method, TParams @params)
            where TParams : class
        {
            var socket = ActiveWebSockets[socketId];
            var id = NextRequestId();
            var request = new BaseApiRequest<TParams>((int)id, method, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), null, @params);

            return RequestAsync<BaseApiResponse<TResult>>(id, request, text =>
            {
                socket.Send(text);
                return Task.CompletedTask;
            });
        }

        #endregion

        /// <summary>
        /// A frame that answers one of this client's requests completes it; any other frame is
        /// read by the base client.
        /// </summary>
        protected override void HandleMessage(string data, UserDataWebSocketMessages messageEventHandler, Action<string> send)
        {
            var answer = JsonConvert.DeserializeObject<CryptocomResponse<object>>(data);
            if (answer != null
                && answer.Method != CryptocomWebSocketMethods.Subscribe
                && answer.Method != CryptocomWebSocketMethods.Heartbeat
                && _requests.TryRemove(answer.Id, out var request))
            {
                request.TrySetResult(data);
                return;
            }

            base.HandleMessage(data, messageEventHandler, send);
        }

        /// <summary>
        /// Sends the request and waits for the answer with its id; without an answer in time the
        /// result is null.
        /// </summary>
        private async Task<T> RequestAsync<T>(long id, object request, Func<string, Task> send)
            where T : class
        {
            var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            _requests[id] = answer;

            await send(JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));

            if (await Task.WhenAny(answer.Task, Task.Delay(RequestTimeout)) != answer.Task)
            {
                _requests.TryRemove(id, out _);
                return null;
            }

            return JsonConvert.DeserializeObject<T>(answer.Task.Result);
        }

        private long NextRequestId()
        {
            return Interlocked.Increment(ref _lastRequestId);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Only sockets still alive get a normal close frame; afterwards both collections are
            // replaced with new empty ones.
            AllSockets.ForEach(a =>
            {
                if (a.IsAlive)
                {
                    a.Close(WebSocketSharp.CloseStatusCode.Normal);
                }
            });

            AllSockets = new List<CryptocomWebSocket>();
            ActiveWebSockets = new Dictionary<Guid, CryptocomWebSocket>();

            if (Client is { State: WebSocketState.Open })
            {
                _ = Client.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
            }
        }
    }
}
