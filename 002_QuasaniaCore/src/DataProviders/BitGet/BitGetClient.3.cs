using System.Collections.Concurrent;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.BitGet.WebSocket;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Holdings;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Market;
using Quasania.Core.Types;

namespace Quasania.Core.DataProviders.BitGet;

public partial class BitGetClient : CommonClient
{
    public override void SubscribeToDepth(IRequest request,
        Action<string, OrderBookResult, int?> callback)
    {
        if (request is DepthRequest depthRequest)
        {
            // The depth socket client is created lazily by the first depth subscription and reused
            // by later ones. UnSubscribeFromDepth relies on it existing once a subscription is
            // recorded.
            efa ??= new(this, _secretKey, _apiKey, aml);

            // Each callback is recorded once with its request. A callback already present keeps
            // its first request.
            amr.TryAdd(callback, request);

            ConcurrentDictionary<string, Guid> depthSubscriptions;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> depthCallbacks;
            ConcurrentDictionary<string, OrderBook> orderBooks;

            if (depthRequest.MarketType == MarketType.Futures)
            {
                depthSubscriptions = _depthFuturesSubscriptions;
                depthCallbacks = _depthFuturesCallbacks;
                orderBooks = ams;
            }
            else
            {
                depthSubscriptions = _depthSpotSubscriptions;
                depthCallbacks = _depthSpotCallbacks;
                orderBooks = amt;
            }

            _depthLock = new();
            // The first subscriber for a symbol opens one socket. Later subscribers share that
            // socket through the callback list.
            if (!depthSubscriptions.ContainsKey(depthRequest.Symbol))
            {
                List<Action<string, OrderBookResult, int?>> callbacks = [callback];
                lock (_depthLock)
                {
                    // The callback list is registered before the socket opens so that updates
                    // arriving straight after connect already have a listener.
                    depthCallbacks.TryAdd(depthRequest.Symbol, callbacks);
                }

                // The returned id is needed later to close this exact socket on the last
                // unsubscribe.
                Guid guid = efa.ConnectToDepthWebSocket(amu,
                    depthRequest.MarketType == MarketType.Spot ? PortType.SpotDepth : PortType.FuturesDepth,
                    depthRequest.Symbol,
                    IsTestMode,
                    depthRequest.Limit);
                depthSubscriptions.TryAdd(depthRequest.Symbol, guid);
            }
            else
            {
                if (depthCallbacks.TryGetValue(depthRequest.Symbol, out var callbacks))
                {
                    lock (_depthLock)
                    {
                        // Adding the same callback twice is ignored, so a listener is never
                        // invoked twice per update.
                        if (!callbacks.Contains(callback))
                        {
                            if (orderBooks.TryGetValue(depthRequest.Symbol, out OrderBook? orderBook))
                            {
                                // A late subscriber to a symbol that already has a stream gets the
                                // cached book first, flagged as a new book, so it can start from a
                                // full snapshot instead of waiting for one. Limit is fixed at 200
                                // here, not taken from the request.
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
                orderBooks = ams;
            }
            else
            {
                depthSubscriptions = _depthSpotSubscriptions;
                depthCallbacks = _depthSpotCallbacks;
                orderBooks = amt;
            }

            // An unknown symbol or market type is a no-op.
            if (!depthCallbacks.ContainsKey(depthRequest.Symbol))
            {
                return;
            }
            
            if (!depthCallbacks.TryGetValue(depthRequest.Symbol, out List<Action<string, OrderBookResult, int?>>? callbacks))
            {
                return;
            }
            
            amr.TryRemove(callback, out _);
            
            // With other listeners still on the symbol, only this callback is dropped and the
            // socket stays open. The socket, cached book and callback list are torn down only when
            // this was the last one.
            if (callbacks.Count > 1)
            {
                callbacks.Remove(callback);

                return;
            }

            if (depthSubscriptions.ContainsKey(depthRequest.Symbol))
            {
                depthSubscriptions.TryRemove(depthRequest.Symbol, out var subscription);
                // This closes the shared socket for the symbol. It runs only once no other
                // callback remains.
                efa!.CloseWebSocketInstance(subscription, false);
            }

            if (orderBooks.ContainsKey(depthRequest.Symbol))
            {
                // The cached book is dropped with the socket so a later subscribe does not replay
                // a stale snapshot.
                orderBooks.TryRemove(depthRequest.Symbol, out _);
            }

            if (depthCallbacks.TryRemove(depthRequest.Symbol, out List<Action<string, OrderBookResult, int?>>? actions))
            {
                actions.Remove(callback);
            }
        }
    }

    public override async Task SubmitOrder(IRequest request)
    {
        if (request is not OrderRequest orderRequest)
        {
            return;
        }

        Order order = orderRequest.Order;

        // Only StopLimit and StopMarket go through the trigger-order endpoints. Every other order
        // type is placed as a regular order.
        if (order.OrderType == OrderType.StopLimit || order.OrderType == OrderType.StopMarket)
        {
            await SubmitTriggeredOrder(orderRequest.Order);
        }
        else
        {
            await SubmitRegularOrder(orderRequest.Order);
        }
    }

    async Task SubmitTriggeredOrder(Order order, ITradingOptions? tradingOptions = null)
    {
        // An order without an instrument is silently dropped. The same applies when building the
        // request returns null or the response carries no data.
        if (order.Instrument is null)
        {
            return;
        }

        switch (order.Instrument.Type)
        {
            case MarketType.Futures:
                TriggeredFuturesOrderRequest? triggeredFuturesOrderRequest = GetTriggeredFuturesOrderRequest(order, tradingOptions);

                if (triggeredFuturesOrderRequest is null)
                {
                    return;
                }

                Task<BitGetResponseWrapper<PlaceFuturesPriceTriggerOrderResponse>> futuresPriceTriggeredOrderResponse =
                    _bitGetRestClient.PlaceFuturesPriceTriggerOrder(triggeredFuturesOrderRequest);

                await futuresPriceTriggeredOrderResponse;

                if (futuresPriceTriggeredOrderResponse.Result.Data is null)
                {
                    return;
                }

                // The placed order is fetched back by the exchange id before publishing, so
                // listeners see the exchange's view of it rather than the local request.
                Order? acceptedFuturesOrder = await GetPriceTriggeredFuturesOrderById(futuresPriceTriggeredOrderResponse.Result.Data.OrderId, order);

                if (acceptedFuturesOrder is not null)
                {
                    PublishOrder(acceptedFuturesOrder);
                }
                break;
            case MarketType.Spot:
            // Margin trigger orders use the spot TP/SL endpoint.
            case MarketType.Margin:
                TriggeredSpotOrderRequest? triggeredSpotOrderRequest = GetTriggeredSpotOrderRequest(order, tradingOptions);
                
                if (triggeredSpotOrderRequest is null)
                {
                    return;
                }

                Task<BitGetResponseWrapper<PlaceTpslOrderResponse>> spotPriceTriggeredOrderResponse =
                    _bitGetRestClient.PlaceTpslOrder(triggeredSpotOrderRequest);
                
                await spotPriceTriggeredOrderResponse;

                if (spotPriceTriggeredOrderResponse.Result.Data is null)
                {
                    return;
                }

                Order? acceptedSpotOrder = await GetPriceTriggeredSpotOrderById(spotPriceTriggeredOrderResponse.Result.Data.OrderId, order);

                if (acceptedSpotOrder is not null)
                {
                    PublishOrder(acceptedSpotOrder);
                }
                break;
        }
    }

    double GetMarketOrderSize(Order order, string symbol)
    {
        // Here a quote quantity is converted to base, and a base quantity passes through
        // unchanged.
        if (order.QntType == QuantityType.QUOTE)
        {
            return GetQuoteValue(order, symbol);
        }

        return order.Quantity;
    }

    double GetMarketOrderQuoteSize(Order order, string symbol)
    {
        // This is the inverse of GetMarketOrderSize: a base quantity passes through unchanged, and
        // any other type is converted.
        if (order.QntType == QuantityType.BASE)
        {
            return order.Quantity;
        }

        return GetQuoteValue(order, symbol);
    }

    async Task SubmitRegularOrder(Order order, ITradingOptions? tradingOptions = null)
    {
        if (order.Instrument is null)
        {
            return;
        }

        switch (order.Instrument.Type)
        {
            case MarketType.Futures:
                Order? regularFuturesOrder = await AcceptFuturesOrder(order, GetFuturesOrderRequest(order));

                if (regularFuturesOrder is not null)
                {
                    PublishOrder(regularFuturesOrder);
                }

                break;
            case MarketType.Spot or MarketType.Margin:
                Order? regularSpotOrder = await AcceptSpotOrder(order, GetSpotOrderRequest(order, tradingOptions));

                if (regularSpotOrder is not null)
                {
                    PublishOrder(regularSpotOrder);
                }

                break;
        }
    }

    static bool CompareDoubleDecimals(double num1, double num2, double maxTolerance = 1e-9)
    {
        int num1DecimalsCount = num1.ToString().Contains(DecimalSeparator) ? num1.ToString().Split(DecimalSeparator)[1].Length : 0;
        int num2DecimalsCount = num2.ToString().Contains(DecimalSeparator) ? num2.ToString().Split(DecimalSeparator)[1].Length : 0;

        // Only the count of digits after the separator is compared. It returns true when num1 has
        // more decimals than num2, for example 0.125 against 0.12. The text depends on the current
        // culture's ToString and DecimalSeparator.
        return num1DecimalsCount > num2DecimalsCount;
    }

    async Task SubmitMarginOrder(Order order, ITradingOptions? tradingOptions = null)
    {
        if (order.Instrument is null)
        {
            return;
        }

        Order? marginOrder = await AcceptSpotOrder(order, GetMarginOrderRequest(order, tradingOptions));

        if (marginOrder is not null)
        {
            PublishOrder(marginOrder);
        }
    }

    double CalculateSize(Order order)
    {
        // A stop-limit buy is sized in quote currency, so a base quantity is converted to quote.
        // Every other order is sized in base, so a quote quantity is converted to base.
        if (order.OrderAction == OrderAction.BUY && order.OrderType == OrderType.StopLimit)
        {
            if (order.QntType == QuantityType.BASE)
            {
                return GetQuoteFromBaseValue(order, order.Instrument!.Type);
            }

            return order.QuoteQuantity;
        }

        if (order.QntType == QuantityType.BASE)
        {
            return order.Quantity;
        }

        return GetQuoteValue(order, order.Instrument!.Type);
    }

    BitGetTimeInForce GetTimeInForce(
        Quasania.Core.DataProviders.Common.Enums.TimeInForce timeInForce,
        bool qntInQuote)
    {
        // Whenever the quantity is in quote currency, PostOnly is returned whatever time in force
        // was asked for.
        if (qntInQuote)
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
        // The && binds tighter than ||, so this branch covers every Market order and only
        // StopMarket orders that sell or sell short. All other orders fall through to
        // QuoteQuantity.
        if (order.OrderType == OrderType.Market || order.OrderType == OrderType.StopMarket
            && (order.OrderAction == OrderAction.SELL || order.OrderAction == OrderAction.SELL_SHORT))
        {
            if (order.QntType == QuantityType.BASE)
            {
                return order.Quantity;
            }

            // A quote-denominated amount is converted and rounded to 8 decimals. For example,
            // 0.123456789 becomes 0.12345679.
            return Math.Round(GetQuoteValue(order, order.Instrument!.Type), 8);
        }

        return order.QuoteQuantity;
    }

    public override async Task CancelOrder(IRequest request)
    {
        if (request is not CancelOrderRequest cancelOrderRequest)
        {
            return;
        }

        Order order = cancelOrderRequest.Order;

        // An order with no instrument throws here rather than being ignored. Market types not
        // listed are ignored.
        switch (order.Instrument!.Type)
        {
            case MarketType.Futures:
                await ProcessFuturesOrderCancelling(order);

                break;
            case MarketType.Spot:
                await ProcessSpotOrderCancelling(order);

                break;
            case MarketType.Margin:
                await ProcessMarginOrderCancelling(order);

                break;
        }
    }

    async Task<BitGetResponseWrapper<AccountResponse>> GetAccounts(IRequest request)
    {
        // The request must be a HoldingsRequest, otherwise this throws a null reference.
        return await _bitGetRestClient.GetAccounts((request as HoldingsRequest)!.MarketType);
    }

    async Task<BitGetResponseWrapper<AccountResponse>> ChangeLeverage(ChangeLeverageRequest changeLeverageRequest)
    {
        return await _bitGetRestClient.ChangeLeverage(changeLeverageRequest);
    }

    public override async Task<bool> InitAccount()
    {
        // Holdings and open orders are loaded before the user-data stream starts. Live updates
        // then apply on top of a loaded state.
        await GetHoldings();
        await GetOrders();

        // Reconnect is enabled before subscribing so the user-data stream is restored after a
        // drop.
        _bitGetSocketClient.EnableReconnect();
        _bitGetSocketClient.SubscribeToUserData(amu);

        return true;
    }

    async Task GetHoldings()
    {
        // A missing data list in any response is treated as empty, so one failed asset query does
        // not stop the others.
        List<FuturesAssetsResponseItem> futuresHoldings =
            (await GetFuturesHoldings()).Data ?? [];

        List<CrossMarginAssetsResponseItem> marginHoldings =
            (await GetMarginHoldings()).Data ?? [];

        List<SpotAssetsResponseItem> spotHoldings =
            (await GetSpotHoldings()).Data ?? [];

        await ProcessHoldings(spotHoldings, marginHoldings, futuresHoldings);
    }

    async Task GetOrders()
    {
        // The four order lists are loaded one after another, regular orders before trigger orders
        // for each market.
        await GetFuturesOrders();
        await GetFuturesPriceTriggeredOrders();
        await GetSpotOrders();
        await GetSpotPriceTriggeredOrders();
    }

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

    async Task<BitGetResponseWrapper<GetFuturesOrdersResponseWrapper<GetFuturesPriceTriggeredOrdersResponseItem>>> GetPlannedFuturesPositionsHoldings()
    {
        return await _bitGetRestClient.GetFuturesPriceTriggeredOrdersList();
    }

    async Task<BitGetResponseWrapper<GetFuturesOrdersResponseWrapper<GetFuturesOrdersResponseItem>>> GetOpenFuturesPositionsHoldings()
    {
        return await _bitGetRestClient.GetFuturesOpenOrdersList();
    }

    async Task<BitGetResponseWrapper<GetSpotPriceTriggeredOrderResponseWrapper>> GetPlannedSpotOrders()
    {
        return await _bitGetRestClient.GetPriceTriggeredSpotOrdersList();
    }

    async Task<BitGetResponseWrapper<List<GetSpotOrdersResponseItem>>> GetOpenSpotPositionsHoldings()
    {
        return await _bitGetRestClient.GetSpotOpenOrdersList();
    }

    async Task<BitGetResponseWrapper<List<SpotAssetsResponseItem>>> GetSpotHoldings()
    {
        BitGetResponseWrapper<List<SpotAssetsResponseItem>> spotHoldings = await _bitGetRestClient.GetSpotAssets();

        return spotHoldings;
    }

    async Task<BitGetResponseWrapper<List<CrossMarginAssetsResponseItem>>> GetMarginHoldings()
    {
        BitGetResponseWrapper<List<CrossMarginAssetsResponseItem>> marginHoldings = await _bitGetRestClient.GetCrossMarginAssets();

        return marginHoldings;
    }

    async Task<BitGetResponseWrapper<List<FuturesAssetsResponseItem>>> GetFuturesHoldings()
    {
        BitGetResponseWrapper<List<FuturesAssetsResponseItem>> futuresHoldings = await _bitGetRestClient.GetFuturesAssets();

        return futuresHoldings;
    }

    async Task<BitGetResponseWrapper<List<PositionResponseItem>>> GetPositionsHoldings()
    {
        BitGetResponseWrapper<List<PositionResponseItem>> positionsHoldings = await _bitGetRestClient.GetPositionsHoldings();

        return positionsHoldings;
    }
}
