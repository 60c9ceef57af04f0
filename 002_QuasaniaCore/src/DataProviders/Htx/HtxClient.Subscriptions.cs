/*
 * Manages the HTX client's account setup, leverage, order-book depth subscriptions, live trade
 * sockets and market-type mapping. Depth state is split by market type: futures and spot each have
 * a symbol-to-socket Guid map, a symbol-to-callback-list map and a symbol-to-cached-book map. The
 * first subscriber to a symbol opens a socket. Later subscribers are given the cached book and
 * join the symbol's list, and the final unsubscribe closes the socket and drops the cache. Both
 * the depth and trade paths create the shared websocket client lazily on first use.
 */
using System.Collections.Concurrent;
using Quasania.Chart.Classes;
using Quasania.Chart.Enums;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Request.Custom;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.WebSockets;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Helpers;
using Quasania.Core.Market;
using TimeInForce = Quasania.Core.DataProviders.Common.Enums.TimeInForce;
using MarketType = Quasania.Core.DataProviders.Htx.Enums.MarketType;
using Quasania.Model.Model;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx;

public partial class HtxClient : CommonClient
{
    private static readonly DateTime _earliestCandleDate = new DateTime(2003, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public async Task<BaseCollectionResponse<RepayResult>> RepayLoanRequest(HtxRepayLoanRequest request)
    {
        // Passes the request straight to the repay endpoint and returns its collection response
        // unchanged.
        return await RepayLoanEndPoint(request);
    }

    public override async Task<IResponse> GetTickers(IRequest request)
    {
        // The request argument is not read, and the result comes from GetTode alone.
        return await GetTode();
    }

    /// <summary>
    /// Loads the balances, the open futures positions and the open orders by REST.
    /// </summary>
    public override async Task<bool> InitAccount()
    {
        // The three loads are awaited one after another, so each one finishes before the next
        // starts. An exception from any of them leaves the method without returning true.
        await UpdateAccountBalance();
        await UpdateAccountSoteData();
        await LoadOpenOrders();
        bool response = true;

        return response;
    }

    /// <summary>
    /// The leverage of the instrument's swap contract, or the account's when the contract has none.
    /// </summary>
    public override async Task<double> GetLeverage(Instrument instrument)
    {
        // Forwards the instrument to GetHtxInstrumentLeverage.
        return await GetHtxInstrumentLeverage(instrument);
    }

    public override async Task<bool> ChangeInitialLeverage(
        Instrument instrument,
        double leverage)
    {
        // The returned flag is whatever SetMarginCrossLeverage reports.
        return await SetMarginCrossLeverage(instrument, leverage);
    }

    private void ResetPosition()
    {
        // Raises PositionChanged with a new position whose quantity is zero and whose other fields
        // keep their defaults. The null-conditional call means nothing happens when no handler is
        // attached.
        PositionChanged?.Invoke(this, new PositionChangedResponse
        {
            Position = new Position
            {
                Quantity = 0
            }
        });
    }

    #region Orderbook

    public override void SubscribeToDepth(
        IRequest request,
        Action<string, OrderBookResult, int?> depthCallback)
    {
        if (request is DepthDataRequest depthRequest)
        {
            var marketType = depthRequest.MarketType;
            var symbol = depthRequest.Symbol;
            var levels = depthRequest.Levels;

            // When the request gives no lot size, 0.1 is used. That value is passed on to the
            // depth socket connection.
            var minLotSize = depthRequest.MinLotSize ?? 0.1;

            if (_webSocketClient == null)
                _webSocketClient = new DisposableHtxWebSocketClient(this);

            // Records which request each callback came from, keyed by the callback itself.
            _depthCallbacks.TryAdd(depthCallback, request);

            ConcurrentDictionary<string, Guid> subscriptions;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> callbacks;
            ConcurrentDictionary<string, OrderBook> orderBook;

            // Only Future selects the futures maps. Every other market type, spot included, uses
            // the spot maps.
            if (marketType == MarketType.Future)
            {
                subscriptions = _depthFuturesSubscriptions;
                callbacks = _depthFuturesCallbacks;
                orderBook = _depthFuturesOrderBooks;
            }
            else
            {
                subscriptions = _depthSpotSubscriptions;
                callbacks = _depthSpotCallbacks;
                orderBook = _depthSpotOrderBooks;
            }

            // Installs a lock object only if none exists yet, so concurrent first callers end up
            // sharing the same instance.
            Interlocked.CompareExchange(ref _depthLock, new object(), null);

            // For a symbol with no socket, the callback list is stored first and the socket is
            // opened next. The returned Guid is kept so that unsubscribing can close that socket.
            if (!subscriptions.ContainsKey(symbol))
            {
                var list = new List<Action<string, OrderBookResult, int?>> { depthCallback };

                lock (_depthLock)
                    callbacks.TryAdd(symbol, list);

                var guid = _webSocketClient.ConnectToDepthWebSocket(_htxMessages.DepthMessageHandler, symbol, marketType, IsTestMode, minLotSize);

                subscriptions.TryAdd(symbol, guid);
            }
            else
            {
                if (callbacks.TryGetValue(depthRequest.Symbol, out var list))
                {
                    lock (_depthLock)
                    {
                        // A callback already in the list is ignored. A new callback first receives
                        // the cached book, if one exists, as a snapshot flagged IsNewBook with a
                        // null third argument, so it starts from a full book. Without a cache it
                        // simply waits for the next message.
                        if (!list.Contains(depthCallback))
                        {
                            if (orderBook.TryGetValue(depthRequest.Symbol, out var cache))
                                depthCallback.Invoke(depthRequest.Symbol, new OrderBookResult { Snapshot = cache, IsNewBook = true }, null);

                            list.Add(depthCallback);
                        }
                    }
                }
            }
        }
    }

    public override void UnSubscribeFromDepth(
        IRequest request,
        Action<string, OrderBookResult, int?> depthCallback)
    {
        // A list holding more than one callback only loses this callback. A list holding one
        // callback or none tears the whole symbol down: the socket is closed, the cached book is
        // dropped and the list is removed. For example, with callbacks A and B, removing A leaves
        // B, and removing B then closes the socket.
        if (request is DepthDataRequest depthRequest)
        {
            ConcurrentDictionary<string, Guid> subscriptions;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> callbacks;
            ConcurrentDictionary<string, OrderBook> orderBook;

            if (depthRequest.MarketType == MarketType.Future)
            {
                subscriptions = _depthFuturesSubscriptions;
                callbacks = _depthFuturesCallbacks;
                orderBook = _depthFuturesOrderBooks;
            }
            else
            {
                subscriptions = _depthSpotSubscriptions;
                callbacks = _depthSpotCallbacks;
                orderBook = _depthSpotOrderBooks;
            }

            if (callbacks.ContainsKey(depthRequest.Symbol))
            {
                if (callbacks.TryGetValue(depthRequest.Symbol, out var list))
                {
                    _depthCallbacks.TryRemove(depthCallback, out _);

                    if (list.Count > 1)
                    {
                        list.Remove(depthCallback);
                    }
                    else
                    {
                        if (subscriptions.ContainsKey(depthRequest.Symbol))
                        {
                            subscriptions.TryRemove(depthRequest.Symbol, out var guid);

                            _webSocketClient.CloseWebSocketInstance(guid, false);
                        }

                        if (orderBook.ContainsKey(depthRequest.Symbol))
                            orderBook.TryRemove(depthRequest.Symbol, out _);

                        if (callbacks.TryRemove(depthRequest.Symbol, out var orderCallbacks))
                            orderCallbacks.Remove(depthCallback);
                    }
                }
            }
        }
    }

    protected override void CloseWebSocketInstance(Guid guid)
    {
        // Always passes false as the second argument to the shared client's close call.
        _webSocketClient.CloseWebSocketInstance(guid, false);
    }

    #endregion Orderbook

    #region RealTime

    protected override Guid ConnectToTradesWebSocket(
        Instrument instrument,
        List<Action<string, IEnumerable<ICandle>>> liveCallbackList)
    {
        var symbol = instrument.Symbol;

        // The instrument type is upper-cased and mapped to the HTX market type through
        // GetProviderMarketType.
        var marketType = (MarketType)GetProviderMarketType(instrument.Type.ToUpper());

        // Each trade batch becomes one-trade candles for every callback in the shared list.
        return _webSocketClient.ConnectToTradesWebSocket(new TradeSubscription { client = this, subscribers = liveCallbackList, channelKey = symbol, instrument = instrument }.OnTradeUpdate,
        marketType,
        IsTestMode,
        new SymbolInfo { MarketType = marketType.ToString(), Symbol = symbol });
    }

    protected override void CreateWebSocketClient()
    {
        // Only creates a client when none exists, so depth and trade subscriptions share one
        // client.
        if (_webSocketClient == null)
            _webSocketClient = new DisposableHtxWebSocketClient(this);
    }

    #endregion RealTime

    protected double GetQuoteValueFuture(Order order, string instrumentType)
    {
        // Converts a quote amount into a base quantity by dividing by the order price, which
        // GetOrderPrice supplies.
        var price = GetOrderPrice(order, null);

        // When the instrument has a non-zero lot size, the quotient is rounded to it by
        // MathHelper. For example, a quote quantity of 1000 at a price of 300 gives 3.333…, which
        // is then rounded to a multiple of 0.1. Without a lot size the raw quotient is returned.
        if (order.Instrument.MinLotSize != null && order.Instrument.MinLotSize != 0)
            return MathHelper.RoundToMinLotSize(order.QuoteQuantity / price, order.Instrument.MinLotSize.GetValueOrDefault());

        return order.QuoteQuantity / price;
    }

    /// <summary>
    /// Matching ignores letter case. "FUTURE" maps to futures, "SPOT" maps to spot, and any other
    /// value gives null.
    /// </summary>
    protected override object GetProviderMarketType(string marketType)
    {
        if (marketType.ToUpper() == "FUTURE")
            return MarketType.Future;

        if (marketType.ToUpper() == "SPOT")
            return MarketType.Spot;

        return null;
    }

    public Quasania.Core.DataProviders.Common.Enums.MarketType GetNativeMarketType(string marketType)
    {
        // Unlike GetProviderMarketType, matching here is exact and case-sensitive and returns the
        // common enum. Any other spelling, such as "FUTURE", throws.
        if (marketType == "Future")
            return Quasania.Core.DataProviders.Common.Enums.MarketType.Future;

        if (marketType == "Spot")
            return Quasania.Core.DataProviders.Common.Enums.MarketType.Spot;

        throw new Exception("Market type is not supported: " + marketType);
    }
}
