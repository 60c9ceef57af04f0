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
using Quasania.Core.DataProviders.Htx.Helpers;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Request.Account;
using Quasania.Core.DataProviders.Htx.Models.Request.Custom;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.WebSockets;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Interfaces.Common.Request;
using Quasania.Core.Helpers;
using OrderType = Quasania.Core.DataProviders.Common.Enums.OrderType;
using Quasania.Core.Market;
using AnalyticsAPI.AnalyticsConfiguration.Enums;
using CurrencyType = Quasania.Core.DataProviders.Common.Enums.CurrencyType;
using OrderSide = Quasania.Core.DataProviders.Common.Enums.OrderSide;
using OrderStatus = Quasania.Core.DataProviders.Common.Enums.OrderStatus;
using PositionSide = Quasania.Core.DataProviders.Common.Enums.PositionSide;
using TimeInForce = Quasania.Core.DataProviders.Common.Enums.TimeInForce;
using MarketType = Quasania.Core.DataProviders.Htx.Enums.MarketType;
using Quasania.Model.Model;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx;

public partial class HtxClient : CommonClient
{
    private static readonly DateTime _epochTime = new DateTime(2003, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public async Task<HtxOrderResponse> CancelSpotStopOrder(HtxCancelSpotStopOrderRequest request)
    {
        return await _KrakenRestClient.CancelSpotStopOrder(request);
    }

    public async Task<HtxOrderResponse> CancelFutureOrder(HtxCancelFutureOrderRequest request)
    {
        return await _KrakenRestClient.CancelFutureOrder(request);
    }

    public async Task<HtxOrderResponse> CancelFutureStopOrder(HtxCancelFutureStopOrderRequest request)
    {
        return await _KrakenRestClient.CancelFutureStopOrder(request);
    }

    public async Task<BaseCollectionResponse<RepayResult>> RepayLoanRequest(HtxRepayLoanRequest request)
    {
        return await _KrakenRestClient.RepayLoanRequest(request);
    }

    public async Task<HtxFutureStopOrdersResponse> GetActiveFutureStopOrders(
        int pageIndex = 1,
        int pageSize = 50)
    {
        return await _KrakenRestClient.GetActiveFutureStopOrders(pageIndex, pageSize);
    }

    public override async Task<IResponse> GetTickers(IRequest request)
    {
        var responseList = await GetFuturesTickers();

        return new TickerResponse
        {
            Symbols = responseList.ToArray()
        };
    }

    public override async Task<bool> InitAccount()
    {
        bool response = true;

        return response;
    }

    /// <summary>
    /// Only limit, stop-limit, stop-entry and market orders for ExchangeType.BinanceFutures are
    /// sent. Symbols containing "BTC_ERC" are skipped. In every skipped or failed case, the event
    /// still fires with an empty response that carries only RequestOrderID.
    /// </summary>
    public override async Task SubmitOrder(IRequest request)
    {
        var response = await Task.FromResult(new OrderCreateResponse());

        const string btcSymbol = "BTC_ERC";

        if (request.OrderType == OrderType.Limit)
        {
            if (request.Exchange == ExchangeType.BinanceFutures)
            {
                if (!request.Symbol.Contains(btcSymbol))
                {
                    // The position side maps Short to "SHORT", and both Long and any other value
                    // to "BOTH". The client order id gets the current UTC tick count appended, so
                    // it differs per call.
                    var req = new FuturesOrderRequest
                    {
                        OrderSide = request.OrderSide == OrderSide.Sell ? "SELL" : "BUY",
                        Symbol = request.Symbol,
                        Price = (decimal)request.Price,
                        Quantity = (decimal)request.Quantity,
                        TimeInForce = "GTC",
                        Type = "LIMIT",
                        PositionSide = request.PositionSide == PositionSide.Long ? "BOTH" : (request.PositionSide == PositionSide.Short ? "SHORT" : "BOTH"),
                        NewClientOrderId = "dorrora@@" + DateTime.UtcNow.Ticks,
                    };

                    var statusResponse = await PlaceFuturesOrder<OrderDetailsResponse>(req);

                    // The response is only filled in when the exchange returns a positive order
                    // id; otherwise the empty response is kept.
                    if (statusResponse != null && statusResponse.OrderId > 0)
                    {
                        response = new OrderCreateResponse
                        {
                            OrderId = statusResponse.OrderId.ToString(),
                            ClOrderId = statusResponse.ClientOrderId,
                            TransactionTime = statusResponse.UpdatedTime
                        };
                    }
                }
            }
        }
        else if (request.OrderType == OrderType.StopLimit)
        {
            if (request.Exchange == ExchangeType.BinanceFutures)
            {
                if (!request.Symbol.Contains(btcSymbol))
                {
                    var req = new FuturesOrderRequest
                    {
                        OrderSide = request.OrderSide == OrderSide.Sell ? "SELL" : "BUY",
                        Symbol = request.Symbol,
                        Price = (decimal)request.Price,
                        Quantity = (decimal)request.Quantity,
                        StopPrice = (decimal)request.StopPrice,
                        TimeInForce = "GTC",
                        Type = "STOP",
                        PositionSide = request.PositionSide == PositionSide.Long ? "BOTH" : (request.PositionSide == PositionSide.Short ? "SHORT" : "BOTH"),
                        NewClientOrderId = "dorrora@@" + DateTime.UtcNow.Ticks
                    };

                    var statusResponse = await PlaceFuturesOrder<OrderDetailsResponse>(req);

                    if (statusResponse != null && statusResponse.OrderId > 0)
                    {
                        response = new OrderCreateResponse
                        {
                            OrderId = statusResponse.OrderId.ToString(),
                            ClOrderId = statusResponse.ClientOrderId,
                            TransactionTime = statusResponse.UpdatedTime
                        };
                    }
                }
            }
        }
        else if (request.OrderType == OrderType.StopEntry)
        {
            if (request.Exchange == ExchangeType.BinanceFutures)
            {
                if (!request.Symbol.Contains(btcSymbol))
                {
                    var req = new FuturesOrderRequest
                    {
                        OrderSide = request.OrderSide == OrderSide.Sell ? "SELL" : "BUY",
                        Symbol = request.Symbol,
                        Price = (decimal)request.Price,
                        Quantity = (decimal)request.Quantity,
                        StopPrice = (decimal)request.StopPrice,
                        TimeInForce = "GTC",
                        Type = "TAKE_PROFIT",
                        PositionSide = request.PositionSide == PositionSide.Long ? "BOTH" : (request.PositionSide == PositionSide.Short ? "SHORT" : "BOTH"),
                        NewClientOrderId = "dorrora@@" + DateTime.UtcNow.Ticks
                    };

                    var statusResponse = await PlaceFuturesOrder<OrderDetailsResponse>(req);

                    if (statusResponse != null && statusResponse.OrderId > 0)
                    {
                        response = new OrderCreateResponse
                        {
                            OrderId = statusResponse.OrderId.ToString(),
                            ClOrderId = statusResponse.ClientOrderId,
                            TransactionTime = statusResponse.UpdatedTime
                        };
                    }
                }
            }
        }
        else if (request.OrderType == OrderType.Market)
        {
            if (request.Exchange == ExchangeType.BinanceFutures)
            {
                if (!request.Symbol.Contains(btcSymbol))
                {
                    var req = new FuturesOrderRequest
                    {
                        OrderSide = request.OrderSide == OrderSide.Sell ? "SELL" : "BUY",
                        Symbol = request.Symbol,
                        Price = (decimal)request.Price,
                        Quantity = (decimal)request.Quantity,
                        TimeInForce = "GTC",
                        Type = "MARKET",
                        PositionSide = request.PositionSide == PositionSide.Long ? "BOTH" : (request.PositionSide == PositionSide.Short ? "SHORT" : "BOTH"),
                        NewClientOrderId = "dorrora@@" + DateTime.UtcNow.Ticks
                    };

                    var statusResponse = await PlaceFuturesOrder<OrderDetailsResponse>(req);

                    if (statusResponse != null && statusResponse.OrderId > 0)
                    {
                        response = new OrderCreateResponse
                        {
                            OrderId = statusResponse.OrderId.ToString(),
                            ClOrderId = statusResponse.ClientOrderId,
                            TransactionTime = statusResponse.UpdatedTime
                        };
                    }
                }
            }
        }

        // The caller's RequestOrderID is copied onto the response so listeners can match the event
        // to the order they submitted.
        response.RequestOrderID = request.Order.RequestOrderID;

        OrderCreatedEvent?.Invoke(this, response);
    }

    /// <summary>
    /// The instrument type is upper-cased and mapped before the call, so "swap" and "SWAP" are
    /// treated the same.
    /// </summary>
    public override async Task<double> GetLeverage(Instrument instrument)
    {
        var instrumentType = GetProviderMarketType(instrument.Type.ToUpper()).ToString();
        var response = await _KrakenRestClient.GetLeverageRate(instrument.Symbol, instrumentType);
        // With no leverage response, the value comes from the cross position limit rate instead.
        if (response == null)
        {
            var leverage = await GetCrossPositionLimitRate(instrument);
            return leverage;
        }
        // Among the returned leverage tiers, the highest LevelRate is reported.
        var max = response.Data.Select(a => a.LevelRate).Max();
        return max;
    }

    public override async Task<bool> ChangeInitialLeverage(
        Instrument instrument,
        double leverage)
    {
        var instrumentType = GetProviderMarketType(instrument.Type.ToUpper()).ToString();

        return await _KrakenRestClient.ChangeLeverage(instrument.Symbol, instrumentType, leverage);
    }

    /// <summary>
    /// The handler is async void and swallows every exception, so a logging failure never reaches
    /// the socket's message loop.
    /// </summary>
    public async void ConnectionStatusMessageHandler(HtxConnectionStatusResponse response)
    {
        try
        {
            if (_eventLogger != null)
                _eventLogger.LogInformation("Htx status.", new EventLogModel
                {
                    Exchange = response.Exchange.ToString(),
                    Method = response.EventMessageType,
                    Message = response.Status
                });
        }
        catch
        {
        }
    }

    private void ResetPosition()
    {
        // Listeners are told the position is flat through a position with zero quantity.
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

            // When no minimum lot size is given, 0.1 is passed to the depth socket.
            var minLotSize = depthRequest.MinLotSize ?? 0.1;

            if (cci == null)
                cci = new DisposableHtxWebSocketClient(this);

            // The request is stored under its callback, and UnSubscribeFromDepth removes it by
            // that same callback. The same delegate instance must be passed to both methods.
            amr.TryAdd(depthCallback, request);

            ConcurrentDictionary<string, Guid> subscriptions;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> callbacks;
            ConcurrentDictionary<string, OrderBook> orderBook;

            // Futures and spot keep separate subscription, callback and cached-book maps. The same
            // symbol can therefore be subscribed in both markets independently.
            if (marketType == MarketType.Future)
            {
                subscriptions = _depthFuturesSubscriptions;
                callbacks = _depthFuturesCallbacks;
                orderBook = ams;
            }
            else
            {
                subscriptions = _depthSpotSubscriptions;
                callbacks = _depthSpotCallbacks;
                orderBook = amt;
            }

            _depthLock = new object();

            // Only the first subscriber for a symbol opens a depth socket. Later subscribers share
            // it through the callback list.
            if (!subscriptions.ContainsKey(symbol))
            {
                var list = new List<Action<string, OrderBookResult, int?>> { depthCallback };

                lock (_depthLock)
                    callbacks.TryAdd(symbol, list);

                // The returned guid identifies the socket. It is kept per symbol so the last
                // unsubscribe can close exactly this connection.
                var guid = cci.ConnectToDepthWebSocket(amu.DepthMessageHandler, symbol, marketType, IsTestMode, minLotSize);

                subscriptions.TryAdd(symbol, guid);
            }
            else
            {
                // A later subscriber first receives the cached book, marked as a new book, before
                // being added to the list. This lets it start from a full snapshot instead of
                // waiting for one. When no book is cached yet, it simply waits for live updates.
                if (callbacks.TryGetValue(depthRequest.Symbol, out var list))
                {
                    lock (_depthLock)
                    {
                        // Adding the same callback twice for one symbol is ignored, so it is never
                        // invoked twice per update.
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
        if (request is DepthDataRequest depthRequest)
        {
            ConcurrentDictionary<string, Guid> subscriptions;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> callbacks;
            ConcurrentDictionary<string, OrderBook> orderBook;

            if (depthRequest.MarketType == MarketType.Future)
            {
                subscriptions = _depthFuturesSubscriptions;
                callbacks = _depthFuturesCallbacks;
                orderBook = ams;
            }
            else
            {
                subscriptions = _depthSpotSubscriptions;
                callbacks = _depthSpotCallbacks;
                orderBook = amt;
            }

            if (callbacks.ContainsKey(depthRequest.Symbol))
            {
                if (callbacks.TryGetValue(depthRequest.Symbol, out var list))
                {
                    amr.TryRemove(depthCallback, out _);

                    // While other callbacks remain, only this one is detached and the socket stays
                    // open.
                    if (list.Count > 1)
                    {
                        list.Remove(depthCallback);
                    }
                    else
                    {
                        // When the last callback leaves, the socket is closed and the cached book
                        // and callback list are dropped. A later subscribe then starts a fresh
                        // connection and snapshot.
                        if (subscriptions.ContainsKey(depthRequest.Symbol))
                        {
                            subscriptions.TryRemove(depthRequest.Symbol, out var guid);

                            cci.CloseWebSocketInstance(guid, false);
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
        cci.CloseWebSocketInstance(guid, false);
    }

    #endregion Orderbook

    #region RealTime

    /// <summary>
    /// Opens one trades socket per instrument. Every trade batch is fanned out to all callbacks in
    /// the shared list, so callbacks added to that list later also receive candles without a new
    /// connection.
    /// </summary>
    protected override Guid ConnectToTradesWebSocket(
        Instrument instrument,
        List<Action<string, IEnumerable<ICandle>>> liveCallbackList)
    {
        var symbol = instrument.Symbol;

        var marketType = (MarketType)GetProviderMarketType(instrument.Type.ToUpper());

        return cci.ConnectToTradesWebSocket(msgHandler: response =>
        {
            // Each trade becomes its own one-trade candle rather than being merged into a time
            // bucket. Open, high, low and close all take the trade price, so a trade at 64000.5
            // gives a candle of 64000.5/64000.5/64000.5/64000.5.
            List<Candle> candles = new List<Candle>();

            foreach (var trade in response.Data)
            {
                #region Prep Candle

                Candle candle = new Candle();

                // The price is converted to decimal and rounded to 14 places, so every OHLC field
                // holds the same rounded value.
                candle.Close = decimal.Round((decimal)trade.Price, 14);

                candle.Date = DateTimeOffset.FromUnixTimeMilliseconds(trade.Timestamp).UtcDateTime;

                candle.High = decimal.Round((decimal)trade.Price, 14);

                candle.Low = decimal.Round((decimal)trade.Price, 14);

                candle.Open = decimal.Round((decimal)trade.Price, 14);

                candle.Volume = decimal.Round((decimal)trade.Amount, 14);

                candle.TimeFrame = TimeFrame.Live;

                // Traded always holds the full quantity. At most one of TradedBuy or TradedSell
                // also holds it, and both stay 0 when the taker side is neither "buy" nor "sell"
                // in any letter case.
                candle.Traded = trade.Quantity;

                candle.TradedBuy = trade.TakerSide.Equals("buy", StringComparison.OrdinalIgnoreCase)
                    ? trade.Quantity
                    : 0;

                candle.TradedSell = trade.TakerSide.Equals("sell", StringComparison.OrdinalIgnoreCase)
                    ? trade.Quantity
                    : 0;

                candles.Add(candle);

                #endregion Prep Candle
            }

            // The same array copy goes to every callback. With no trades in the batch, the
            // callbacks get an empty array.
            liveCallbackList?.ForEach(each => each.Invoke(symbol, candles.ToArray()));
        },
        marketType,
        IsTestMode,
        new SymbolInfo { MarketType = marketType.ToString(), Symbol = symbol });
    }

    /// <summary>
    /// The socket client is created lazily and reused. SubscribeToDepth creates it the same way, so
    /// either path may create it first.
    /// </summary>
    protected override void CreateWebSocketClient()
    {
        if (cci == null)
            cci = new DisposableHtxWebSocketClient(this);
    }

    #endregion RealTime

    /// <summary>
    /// Converts a quote-currency amount into contract quantity. For example, 1000 quote at price
    /// 50000 gives 0.02, which is then rounded to the instrument's minimum lot size when one is set
    /// and non-zero.
    /// </summary>
    protected double GetQuoteValueFuture(Order order, string instrumentType)
    {
        var price = GetOrderPrice(order, null);

        if (order.Instrument.MinLotSize != null && order.Instrument.MinLotSize != 0)
            return MathHelper.RoundToMinLotSize(order.QuoteQuantity / price, order.Instrument.MinLotSize.GetValueOrDefault());

        return order.QuoteQuantity / price;
    }

    /// <summary>
    /// Matching ignores letter case. "SWAP" maps to futures, "SPOT" maps to spot, and any other
    /// value gives null.
    /// </summary>
    protected override object GetProviderMarketType(string marketType)
    {
        if (marketType.ToUpper() == "SWAP")
            return MarketType.Future;

        if (marketType.ToUpper() == "SPOT")
            return MarketType.Spot;

        return null;
    }

    /// <summary>
    /// Unlike GetProviderMarketType, matching here is case-sensitive, and an unknown value throws
    /// instead of returning null.
    /// </summary>
    public Quasania.Core.DataProviders.Common.Enums.MarketType GetNativeMarketType(string marketType)
    {
        if (marketType == "Future")
            return Quasania.Core.DataProviders.Common.Enums.MarketType.Future;

        if (marketType == "Spot")
            return Quasania.Core.DataProviders.Common.Enums.MarketType.Spot;

        throw new Exception("Market type is not supported: " + marketType);
    }
}
