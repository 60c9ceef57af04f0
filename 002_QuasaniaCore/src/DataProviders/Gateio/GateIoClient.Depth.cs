/*
 * Subscribes callbacks to live order-book depth for Gate.io spot or futures symbols over one
 * shared WebSocket client, and signs a request that switches the account to single mode. The
 * market type picks one of two sets of dictionaries: per-symbol subscription ids, per-symbol
 * callback lists and per-symbol book snapshots. The first subscriber for a symbol opens the depth
 * stream and stores its id. Later subscribers are appended to that symbol's list and get the
 * cached snapshot at once. Callback lists are changed only under _depthLock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Models.Request;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.Gate;

namespace Quasania.Core.DataProviders.GateIo
{
    public partial class GateIoClient : CommonClient
    {
        /// <summary>
        /// Exceptions thrown anywhere in the body are caught and dropped, so a failed subscription
        /// returns without notice; the method is async void, so callers cannot await it either.
        /// </summary>
        public override async void SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> action)
        {
            try
            {
                if (request is DepthDataRequest depthDataRequest)
                {
                    // One socket client is created on first use and then serves every later
                    // subscription, spot and futures alike.
                    if (_depthSocket == null)
                    {
                        _depthSocket = new DisposableGateIoWebSocketClient(this, _secretKey, _apiKey);
                    }
                    // Keyed by the callback, so a second request with the same action leaves the
                    // first stored request in place.
                    _requests.TryAdd(action, request);

                    ConcurrentDictionary<string, Guid> symbolRequests;
                    ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> symbolCallbacks;
                    ConcurrentDictionary<string, OrderBook> symbolBooks;
                    // Anything other than Futures is handled as spot and uses the spot
                    // dictionaries.
                    if (depthDataRequest.MarketType == GateIoMarketType.Futures)
                    {
                        symbolRequests = _depthFuturesSubscriptions;
                        symbolCallbacks = _depthFuturesCallbacks;
                        symbolBooks = DepthFutureSnapshots;
                    }
                    else
                    {
                        symbolRequests = _depthSpotSubscriptions;
                        symbolCallbacks = _depthSpotCallbacks;
                        symbolBooks = DepthSpotSnapshots;
                    }

                    // Creates the shared lock object only if none exists yet, so concurrent
                    // callers all end up locking the same instance.
                    System.Threading.Interlocked.CompareExchange(ref _depthLock, new object(), null);
                    if (depthDataRequest.MarketType == GateIoMarketType.Spot)
                    {
                        System.Threading.Interlocked.CompareExchange(ref _depthLock, new object(), null);
                        // No subscription id yet means this is the first subscriber: its callback
                        // list is stored before the stream is opened, and the returned id is
                        // recorded so later calls take the else branch.
                        if (!symbolRequests.ContainsKey(depthDataRequest.Symbol))
                        {
                            var callbackList = new List<Action<string, OrderBookResult, int?>>() { action };
                            lock (_depthLock) symbolCallbacks.TryAdd(depthDataRequest.Symbol, callbackList);
                            var guid = _depthSocket.ConnectToDepthWebSocket(_interfaceManager, depthDataRequest.MarketType, depthDataRequest.Symbol, IsTestMode, depthDataRequest.Levels);
                            symbolRequests.TryAdd(depthDataRequest.Symbol, guid);
                        }
                        else
                        {
                            if (symbolCallbacks.TryGetValue(depthDataRequest.Symbol, out var symbolCallbackList))
                            {
                                lock (_depthLock)
                                {
                                    // A callback already in the list is skipped, so subscribing
                                    // the same action twice neither replays the snapshot nor adds
                                    // a duplicate.
                                    if (!symbolCallbackList.Contains(action))
                                    {
                                        // A late subscriber receives the cached book at once,
                                        // flagged IsNewBook, instead of waiting for the next
                                        // update; with no snapshot yet it simply waits for the
                                        // stream.
                                        if (symbolBooks.TryGetValue(depthDataRequest.Symbol, out var snapshot))
                                        {
                                            action(depthDataRequest.Symbol, new OrderBookResult { Snapshot = snapshot, Limit = 0, IsNewBook = true }, null);
                                        }
                                        symbolCallbackList.Add(action);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Futures depth goes ahead only when the session connection for this
                        // client is a Gate instance; otherwise nothing is subscribed.
                        Quasania.Core.DataProviders.Gate.Gate gateConnection = Session.Instance.GetConnection(ConnectionId) as Quasania.Core.DataProviders.Gate.Gate;
                        if (gateConnection != null)
                        {
                            // Copies this client's Levels onto the connection before any futures
                            // stream is opened or joined.
                            gateConnection.Levels = Levels;
                            if (!symbolRequests.ContainsKey(depthDataRequest.Symbol))
                            {
                                var callbackList = new List<Action<string, OrderBookResult, int?>>() { action };
                                lock (_depthLock) symbolCallbacks.TryAdd(depthDataRequest.Symbol, callbackList);
                                var guid = _depthSocket.ConnectToDepthWebSocket(_interfaceManager, depthDataRequest.MarketType, depthDataRequest.Symbol, IsTestMode, depthDataRequest.Levels);
                                symbolRequests.TryAdd(depthDataRequest.Symbol, guid);
                            }
                            else
                            {
                                if (symbolCallbacks.TryGetValue(depthDataRequest.Symbol, out var symbolCallbackList))
                                {
                                    lock (_depthLock)
                                    {
                                        if (!symbolCallbackList.Contains(action))
                                        {
                                            if (symbolBooks.TryGetValue(depthDataRequest.Symbol, out var snapshot))
                                            {
                                                // Futures replays report Limit as Levels, whereas
                                                // the spot replay above reports a Limit of 0.
                                                action(depthDataRequest.Symbol, new OrderBookResult { Snapshot = snapshot, Limit = Levels, IsNewBook = true }, null);
                                            }
                                            symbolCallbackList.Add(action);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Sends a signed POST to the switch-to-single-mode endpoint and returns the raw response
        /// object.
        /// </summary>
        private async Task<object> SwitchAccountToSingleMode()
        {
            var swithMode = GateIoEndpoints.SwitchAccountToSingleMode(IsTestMode);
            var currentTime = DateTimeOffset.UtcNow;
            var timestamp = currentTime.ToUnixTimeSeconds();
            // The signature covers the HTTP method, URI path, Unix-seconds timestamp and query
            // without its leading '?', with no body; Substring(1) throws if the endpoint URI has
            // no query.
            var signatureString = GetSignedStringValue<object>(swithMode.HttpMethod.Method, swithMode.Uri.AbsolutePath, timestamp, swithMode.Uri.Query.Substring(1), null);
            // The timestamp and signature are passed in that order for the Sign request type.
            var response = await _apiProcessor.ProcessPostRequest<object>(swithMode, (int)PrivateRequestType.Sign, null, new[] { timestamp.ToString(), signatureString });
            return response;
        }
    }
}
