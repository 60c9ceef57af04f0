/*
 * Routes order submissions to the order endpoint and manages shared depth subscriptions for the
 * spot and futures markets. SubscribeDepthsAndBooks sends a fresh order book snapshot to each
 * caller. It opens one websocket per symbol for the first listener. Later listeners join that
 * symbol's callback list and also get the stored live book. Per-market dictionaries hold socket
 * identifiers, callback lists and live books, and one lock object guards both the first-listener
 * check and appends to the lists.
 */
using System.Collections.Concurrent;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Request.Custom;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.WebSockets;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;

namespace Quasania.Core.DataProviders.Kucoin;

public partial class KucoinClient : CommonClient
{
    /// <summary>
    /// Only SubmitOrderRequest is forwarded; any other request type is ignored without error.
    /// </summary>
    public async Task HandleSubmitOrderRequest(IRequest request)
    {
        if (request is SubmitOrderRequest orderRequest)
        {
            await RequestOrderAsync(orderRequest.TradingOptions, orderRequest.Order);
        }
    }

    /// <summary>
    /// Being async void, the caller cannot await the subscription, and exceptions from the awaited
    /// lookups are not returned to it.
    /// </summary>
    public async void SubscribeDepthsAndBooks(IRequest request, Action<string, OrderBookResult, int?> callback)
    {
        if (request is DepthDataRequest depthRequest)
        {
            var marketType = depthRequest.MarketType;
            var symbol = depthRequest.Symbol;
            var levels = depthRequest.Levels;

            if (this._webSocketClient == null)
            {
                this._webSocketClient = new DisposableKucoinWebSocketClient(this);
            }

            // TryAdd keeps the first request recorded for a callback; a repeat call with the same
            // callback does not replace it.
            _subscriptionRequestsByDepthCallback.TryAdd(callback, request);

            ConcurrentDictionary<string, Guid> identifierGuids;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> concurrentDictionary;
            ConcurrentDictionary<string, OrderBook> concurrentDictionary2;
            // The market type picks which socket-identifier, callback-list and live-book
            // dictionaries all later steps use, so spot and futures subscriptions for the same
            // symbol stay separate.
            if (marketType == KucoinMarketType.Futures)
            {
                identifierGuids = _depthFuturesSubscriptions;
                concurrentDictionary = _depthFuturesCallbacks;
                concurrentDictionary2 = _futuresOrderBooks;
            }
            else
            {
                identifierGuids = _depthSpotSubscriptions;
                concurrentDictionary = _depthSpotCallbacks;
                concurrentDictionary2 = _spotOrderBooks;
            }

            // The lock object is created once, and the update count and price dictionaries are
            // cleared only while no depth subscription is running.
            Interlocked.CompareExchange(ref this._depthLock, new object(), null);
            if (_depthSpotSubscriptions.IsEmpty && _depthFuturesSubscriptions.IsEmpty)
            {
                this.UpdateCount = 0;
                this.DictBidPrices.Clear();
                this.DictAskPrices.Clear();
            }
            // Spot keeps a multiplier of 1, while futures take the instrument multiplier, and
            // Value throws if the exchange returns none.
            double multiplier = 1;
            if (marketType == KucoinMarketType.Futures)
            {
                var exInfo = await this.GetExchangeInfo(marketType, symbol);
                multiplier = exInfo.Instrument.Multiplier!.Value;
            }
            OrderBook orderBookForSymbol = await this.GetOrderBookSnapShotAsync(symbol, marketType, multiplier);
            // Every call, first or later, sends this freshly fetched snapshot before the callback
            // is registered for live updates.
            callback(depthRequest.Symbol, new OrderBookResult()
            {
                Snapshot = orderBookForSymbol,
                IsNewBook = true,
                Limit = Global.SnapshotLimit
            }, null);

            List<Action<string, OrderBookResult, int?>> newCallback = new List<Action<string, OrderBookResult, int?>>() { callback };
            bool isFirstListener;
            lock (_depthLock)
            {
                // Only a caller that finds no socket identifier and manages to add the list is the
                // first listener. A concurrent second caller fails TryAdd and takes the branch
                // that joins the list.
                isFirstListener = !identifierGuids.ContainsKey(symbol) && concurrentDictionary.TryAdd(symbol, newCallback);
            }
            if (isFirstListener)
            {
                // A public token is fetched only when a new depth socket is about to be opened.
                var publicToken = await this._apiProcessor.ProcessPostRequest<BulletPrivateResponse>(KucoinEndpoints.WebSocket.GetPublicToken(marketType), (int)KucoinAPIVersion.Default);
                var identifier = _webSocketClient.ConnectToDepthWebSocket(_userSocketMessages,
                    marketType,
                    symbol,
                    this.IsTestMode,
                    levels,
                    publicToken,
                    multiplier
                    );
                // The identifier is stored only after connecting; the callback list added above
                // keeps a concurrent first call for one symbol from opening a second socket.
                identifierGuids.TryAdd(symbol, identifier);
            }
            else if (concurrentDictionary.TryGetValue(depthRequest.Symbol, out var list))
            {
                // The same lock as the first-listener check keeps appends from interleaving; a
                // callback already in the list is neither re-added nor sent the book again.
                lock (_depthLock)
                {
                    if (!list.Contains(callback))
                    {
                        // If a live book exists for the symbol, the new listener gets it as a new
                        // book before joining, so it starts from current state rather than only
                        // the snapshot.
                        if (concurrentDictionary2.TryGetValue(depthRequest.Symbol, out var value))
                        {
                            callback(symbol,
                                new OrderBookResult()
                                {
                                    Snapshot = value,
                                    IsNewBook = true
                                }, null);
                        }

                        list.Add(callback);
                    }
                }
            }
        }
    }
}
