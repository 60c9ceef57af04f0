/*
 * Manages order-book depth subscriptions for the BitGet client and holds helpers that size orders
 * and map order enums. Subscribing keeps one depth web socket per symbol and market type, shared
 * by a list of callbacks. A callback that joins later gets the cached book at once, and the socket
 * is closed only when the last callback unsubscribes. Spot and futures each have their own
 * subscription, callback and order-book dictionaries, chosen by the request's market type, and one
 * lock object guards every callback list. The sizing helpers choose between base and quote
 * quantity by order type, side and quantity type.
 */
using System.Collections.Concurrent;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Market;
using MarketType = Quasania.Core.DataProviders.BitGet.Enums.BitGetMarketType;
using QuantityType = Quasania.Core.Market.QntType;

namespace Quasania.Core.DataProviders.BitGet;

public partial class BitGetClient : CommonClient
{
    /// <summary>
    /// Registers a depth callback for the request's symbol. The first callback for a symbol opens a
    /// socket, and any later callback joins the existing list.
    /// </summary>
    public override void SubscribeToDepth(IRequest request,
        Action<string, OrderBookResult, int?> callback)
    {
        // Requests that are not a DepthRequest are ignored.
        if (request is DepthRequest depthRequest)
        {
            // The market data client is created on the first depth subscription and reused after
            // that.
            _marketDataClient ??= new(this, _secretKey, _apiKey, _passphrase);

            // TryAdd keeps the first request stored for a callback, so a second call with the same
            // callback does not replace it.
            _lastInstrumentOrderBookSubscriptions.TryAdd(callback, request);

            ConcurrentDictionary<string, Guid> depthSubscriptions;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> depthCallbacks;
            ConcurrentDictionary<string, OrderBook> orderBooks;

            // Any market type other than Futures falls through to the spot dictionaries.
            if (depthRequest.MarketType == MarketType.Futures)
            {
                depthSubscriptions = _depthFuturesSubscriptions;
                depthCallbacks = _depthFuturesCallbacks;
                orderBooks = _futureDepthOrderBooks;
            }
            else
            {
                depthSubscriptions = _depthSpotSubscriptions;
                depthCallbacks = _depthSpotCallbacks;
                orderBooks = _spotDepthOrderBooks;
            }

            // The lock object is created only when none exists, so concurrent first callers end up
            // sharing a single instance.
            Interlocked.CompareExchange(ref _depthLock, new object(), null);
            if (!depthSubscriptions.ContainsKey(depthRequest.Symbol))
            {
                List<Action<string, OrderBookResult, int?>> callbacks = [callback];
                lock (_depthLock)
                {
                    depthCallbacks.TryAdd(depthRequest.Symbol, callbacks);
                }

                // The returned Guid identifies this socket so that UnSubscribeFromDepth can close
                // it later.
                Guid guid = _marketDataClient.ConnectToDepthWebSocket(_UserDataMessagesHandler,
                    depthRequest.MarketType == MarketType.Spot ? PortType.SpotDepth : PortType.FuturesDepth,
                    depthRequest.Symbol,
                    IsTestMode,
                    depthRequest.Limit);
                depthSubscriptions.TryAdd(depthRequest.Symbol, guid);
            }
            else
            {
                // If a socket is recorded for the symbol but no callback list exists, the call
                // does nothing.
                if (depthCallbacks.TryGetValue(depthRequest.Symbol, out var callbacks))
                {
                    lock (_depthLock)
                    {
                        // A callback that is already in the list is neither added again nor sent a
                        // snapshot.
                        if (!callbacks.Contains(callback))
                        {
                            // A late joiner receives the cached book as a new snapshot before it
                            // is added. Limit is fixed at 200 here, whatever depthRequest.Limit
                            // says.
                            if (orderBooks.TryGetValue(depthRequest.Symbol, out OrderBook? orderBook))
                            {
                                callback(depthRequest.Symbol,
                                    new()
                                    {
                                        Snapshot = orderBook,
                                        Limit = 200,
                                        IsNewBook = true
                                    },
                                    null);
                            }

                            callbacks.Add(callback);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes a depth callback, and closes the symbol's socket when no other callbacks remain on
    /// it.
    /// </summary>
    public override void UnSubscribeFromDepth(IRequest request,
        Action<string, OrderBookResult, int?> callback)
    {
        if (request is DepthRequest depthRequest)
        {
            ConcurrentDictionary<string, Guid> depthSubscriptions;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> depthCallbacks;
            ConcurrentDictionary<string, OrderBook> orderBooks;

            if (depthRequest.MarketType == MarketType.Futures)
            {
                depthSubscriptions = _depthFuturesSubscriptions;
                depthCallbacks = _depthFuturesCallbacks;
                orderBooks = _futureDepthOrderBooks;
            }
            else
            {
                depthSubscriptions = _depthSpotSubscriptions;
                depthCallbacks = _depthSpotCallbacks;
                orderBooks = _spotDepthOrderBooks;
            }

            // For a symbol with no callback list, the method returns early and leaves the
            // _lastInstrumentOrderBookSubscriptions entry in place.
            if (!depthCallbacks.ContainsKey(depthRequest.Symbol))
            {
                return;
            }
            
            if (!depthCallbacks.TryGetValue(depthRequest.Symbol, out List<Action<string, OrderBookResult, int?>>? callbacks))
            {
                return;
            }
            
            _lastInstrumentOrderBookSubscriptions.TryRemove(callback, out _);
            
            // With other listeners still on the symbol, only this callback is dropped and the
            // socket stays open. The socket, cached book and callback list are torn down only when
            // this was the last one. The list is changed under _depthLock, as the pushes read it.
            lock (_depthLock)
            {
                if (callbacks.Count > 1)
                {
                    callbacks.Remove(callback);

                    return;
                }
            }

            // This point is reached when the list holds one callback or none. The socket, the
            // cached book and the list are then all removed for the symbol.
            if (depthSubscriptions.ContainsKey(depthRequest.Symbol))
            {
                depthSubscriptions.TryRemove(depthRequest.Symbol, out var subscription);
                // _marketDataClient is expected to exist here, because it is created by the
                // SubscribeToDepth call that added the subscription.
                _marketDataClient!.CloseWebSocketInstance(subscription, false);
            }

            if (orderBooks.ContainsKey(depthRequest.Symbol))
            {
                orderBooks.TryRemove(depthRequest.Symbol, out _);
            }

            if (depthCallbacks.TryRemove(depthRequest.Symbol, out List<Action<string, OrderBookResult, int?>>? actions))
            {
                lock (_depthLock)
                {
                    actions.Remove(callback);
                }
            }
        }
    }

    /// <summary>
    /// Returns the size in base currency. A quote-currency order goes through GetQuoteValue, and
    /// any other order returns Quantity unchanged.
    /// </summary>
    double GetMarketOrderSize(Order order, string symbol)
    {
        if (order.QntType == QuantityType.QuoteCurrency)
        {
            return GetQuoteValue(order, symbol);
        }

        return order.Quantity;
    }

    double GetMarketOrderQuoteSize(Order order, string symbol)
    {
        // This is the inverse of GetMarketOrderSize: a base quantity is converted to quote, and a
        // quote quantity passes through unchanged.
        if (order.QntType == QuantityType.BaseCurrency)
        {
            return GetQuoteFromBaseValue(order, symbol);
        }

        return order.QuoteQuantity;
    }

    /// <summary>
    /// Counts the digits after DecimalSeparator in each number's default ToString form and returns
    /// true when num1 has more. For example, 1.25 against 1.5 gives 2 &gt; 1, so true; 3 against
    /// 1.5 gives 0 &gt; 1, so false.
    /// </summary>
    static bool CompareDoubleDecimals(double num1, double num2, double maxTolerance = 1e-9)
    {
        int num1DecimalsCount = num1.ToString().Contains(DecimalSeparator) ? num1.ToString().Split(DecimalSeparator)[1].Length : 0;
        int num2DecimalsCount = num2.ToString().Contains(DecimalSeparator) ? num2.ToString().Split(DecimalSeparator)[1].Length : 0;

        return num1DecimalsCount > num2DecimalsCount;
    }

    /// <summary>
    /// Every order other than a limit or market order goes out as a plan order triggered at its
    /// stop price, so that price sizes it instead of a cached last price.
    /// </summary>
    public override double GetOrderPrice(Order order, double? lastPrice = null)
    {
        return base.GetOrderPrice(order, lastPrice ?? order.StopPrice);
    }

    /// <summary>
    /// A buy stop-limit order is sized in quote currency, converting from base if needed. Every
    /// other order is sized in base currency, converting from quote through GetQuoteValue.
    /// </summary>
    double CalculateSize(Order order)
    {
        if (order.OrderAction == OrderAction.BUY && order.OrderType == OrderType.StopLimit)
        {
            if (order.QntType == QuantityType.BaseCurrency)
            {
                return GetQuoteFromBaseValue(order, order.Instrument!.Type);
            }

            return order.QuoteQuantity;
        }

        if (order.QntType == QuantityType.BaseCurrency)
        {
            return order.Quantity;
        }

        return GetQuoteValue(order, order.Instrument!.Type);
    }

    /// <summary>
    /// Maps the common time-in-force to BitGet's values. GTC becomes Normal, and any value not
    /// listed throws.
    /// </summary>
    BitGetTimeInForce GetForce(
        Quasania.Core.DataProviders.Common.Enums.TimeInForce timeInForce,
        bool postOnly)
    {
        // A post-only order is PostOnly whatever time in force was asked for.
        if (postOnly)
        {
            return BitGetTimeInForce.PostOnly;
        }

        return timeInForce switch
        {
            Quasania.Core.DataProviders.Common.Enums.TimeInForce.GTC => BitGetTimeInForce.Normal,
            Quasania.Core.DataProviders.Common.Enums.TimeInForce.FOK => BitGetTimeInForce.FillOrKill,
            Quasania.Core.DataProviders.Common.Enums.TimeInForce.IOC => BitGetTimeInForce.ImmediateOrCancel,
            _ => throw new ArgumentOutOfRangeException($"Unknown time in force value {timeInForce}")
        };
    }

    double CalculateOrderQuantity(Order order)
    {
        // Because && binds tighter than ||, this accepts any Market order, plus StopMarket orders
        // that are SELL or SELL_SHORT.
        if (order.OrderType == OrderType.Market || order.OrderType == OrderType.StopMarket
            && (order.OrderAction == OrderAction.SELL || order.OrderAction == OrderAction.SELL_SHORT))
        {
            if (order.QntType == QuantityType.BaseCurrency)
            {
                return order.Quantity;
            }

            // The converted quote value is rounded to 8 decimal places.
            return Math.Round(GetQuoteValue(order, order.Instrument!.Type), 8);
        }

        // All other orders, including StopMarket buys, use QuoteQuantity as it stands.
        return order.QuoteQuantity;
    }

    public override async Task<bool> InitAccount()
    {
        // Holdings and open orders are loaded before the user-data stream starts, as ConnectAsync
        // does for a connection.
        return await ConnectAsync();
    }

    /// <summary>
    /// Only buy and sell are mapped, and any other side throws ArgumentOutOfRangeException.
    /// </summary>
    static OrderAction GetOrderAction(BitGetOrderSide side)
    {
        return side switch
        {
            BitGetOrderSide.buy => OrderAction.BUY,
            BitGetOrderSide.sell => OrderAction.SELL,
            _ => throw new ArgumentOutOfRangeException(
                $"Order side {nameof(side)}",
                side,
                $"Order side {side} not supported")
        };
    }

}
