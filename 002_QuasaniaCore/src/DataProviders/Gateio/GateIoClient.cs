using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Events;
using Quasania.Core.DataProviders.GateIo.Models.Data;
using Quasania.Core.DataProviders.GateIo.Models.Request;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.GateIo.Websockets;
using Quasania.Core.DataProviders.GateIo.Websockets.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Core.Logging;
using Quasania.Core.Market;
using Quasania.Core.Timing;
using Quasania.Core.Trading;
using Quasania.Core.Trading.Enums;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.GateIo
{
    public partial class GateIoClient : CommonClient
    {
        private const string Method = "GET";
        private readonly UserDataWebSocketMessages _userDataWebSocketMessages;
        private DisposableGateIoWebSocketClient _disposableWebSocketClient;
        private BaseSpotOrderBookResponse _orderBook;
        private double _timeOffset;
        private Guid _privateFutureGuid;
        private Guid _privateSpotGuid;
        private readonly ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest> _orderBookRequestSubscriptions = new ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest>();
        private List<SpotOrderBookUpdateResponse> _last10Bids = new List<SpotOrderBookUpdateResponse>();
        private object _subscriptionLocker = new object();
        private SemaphoreSlim _spotReplayLock = new SemaphoreSlim(1, 1);
        private ConcurrentQueue<SpotOrderBookUpdateResponse> _messageQueue = new ConcurrentQueue<SpotOrderBookUpdateResponse>();

        public GateIoClient(ClientConfiguration configuration = null)
        {
            _requestClient = new RequestClient();
            _userDataWebSocketMessages = new UserDataWebSocketMessages();

            // Handlers are wired once here; every message of a given kind goes to the same method
            // for the life of the client.
            _userDataWebSocketMessages.SpotBookSnapshotMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<SpotOrderBookSnapshotResponse>>(GetSpotInitialBook);
            _userDataWebSocketMessages.SpotBookUpdateMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<SpotOrderBookUpdateResponse>>(GetOrderBookSpotUpdates);
            _userDataWebSocketMessages.FutureBookUpdateMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<FutureOrderBookResponse>>(GetOrderBookFutureUpdates);

            _userDataWebSocketMessages.LegacySpotOrderBookSnapshotMessageHandler = new WebSocketMessageHandler<GateIoLegacyWebSocketResponse<LegacySpotOrderBookSnapshot>>(GetLegacySpotOrderBookSnapshot);
            _userDataWebSocketMessages.LegacySpotOrderBookUpdateMessageHandler = new WebSocketMessageHandler<GateIoLegacyWebSocketResponse<object>>(GetLegacySpotOrderBookUpdate);

            _userDataWebSocketMessages.SpotOrderUpdateMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<SpotOrderResponse>>>(GetOrderUpdates);
            _userDataWebSocketMessages.SpotPriceTriggeredOrdersUpdateMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<SpotPriceTriggeredOrderResponseWs>>(GetConditionalOrderUpdates);
            _userDataWebSocketMessages.SpotBalanceUpdateMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<SpotBalanceResponse>>>(OnSpotBalanceUpdate);
            _userDataWebSocketMessages.FuturesOrdersUpdateHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<FutureOrderResponse>>>(OnFuturesOrderUpdateAsync);
            _userDataWebSocketMessages.FuturesAutoOrdersUpdateHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<FuturesAutoOrderResponse>>>(OnFuturesAutoOrderUpdate);
            _userDataWebSocketMessages.FuturesPositionsUpdateHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<FuturePositionsResponseItem>>>(OnFuturesPositionUpdate);

            // Configure runs before the sub-accounts are set, so it must not depend on them.
            if (configuration != null)
            {
                Configure(configuration);
            }

            // The three fixed sub-accounts are always present after construction, whether or not a
            // configuration was given.
            SubAccounts = new Dictionary<string, SubAccount>
            {
                [Constants.MainAccountVersion2] = new SubAccount{Name = Constants.MainAccountVersion2},
                [Constants.SpotAccountVersion2] = new SubAccount{Name = Constants.SpotAccountVersion2},
                [Constants.FuturesAccountVersion2] = new SubAccount{Name = Constants.FuturesAccountVersion2}
            };
        }

        /// <summary>
        /// Building a new processor replaces any earlier one, so calling this again drops its cache
        /// and keys; the request client is shared across processors.
        /// </summary>
        public override void Configure(ClientConfiguration clientConfiguration)
        {
            _apiKey = clientConfiguration.ApiKey;
            _secretKey = clientConfiguration.SecretKey;
            ConnectionId = clientConfiguration.ConnectionId;
            _apiProcessor = new GateIoApiProcessor(_apiKey, _secretKey, new APICacheManager());
            _apiProcessor.SetCacheTime(clientConfiguration.CacheTime);
            _apiProcessor.RequestClient = _requestClient;
        }

        public override async Task<bool> Connect(IRequest? request)
        {
            // A null session token means the connection failed, and the current session is then
            // left unchanged.
            var sessionToken = await _apiProcessor.GetSessionTokenIdAsync(IsDemo);
            if (sessionToken == null)
                return false;

            ClientSession = sessionToken;
            return true;
        }
        public override async Task<IResponse?> GetInstruments(IRequest request)
        {
            // The raw product response is returned; the instrument list built below is not part of
            // it.
            var response = await _apiProcessor.GetProductsAsync(request);
            var instrumentList = new ILElements<Instrument>();

            if (response.IsSuccess)
            {
                // The data is cast straight to a product list; a success response whose list is of
                // another type throws here.
                var products = (List<Product>)response.Data.L;

                if (CoinCollection == null)
                {
                    CoinCollection = new PortfolioItemCollection();
                }

                foreach (var product in products)
                {
                    // Every product is added to the coin collection before the trade check, so
                    // coins stay known even for products that cannot be traded.
                    CoinCollection.AddOrUpdatePortfolioItem(new Coin(product.Name)
                    {
                        DecimalPlaces = product.OrderPrecision
                    });

                    // The flag is compared as text, so only the exact lowercase string "false"
                    // skips the product; any other value is treated as tradable.
                    if (product.AllowTrade == "false")
                        continue;

                    // Tick size is ten to the power of minus the order precision, so a precision
                    // of 4 gives 0.0001 and a precision of 0 gives 1.
                    var tickSize = (decimal)Math.Pow(10, -product.OrderPrecision);

                    instrumentList.L.Add(new Instrument()
                    {
                        Symbol = product.Name,
                        Type = "CASH",
                        Description = $"{product.BaseCurrency}.{product.QuoteCurrency}",
                        ContractMultiplier = 1,
                        QuoteCurrency = product.QuoteCurrency,
                        MinOrderQuantity = (decimal)Math.Pow(10, -product.AmountPrecision),
                        TickSize = tickSize,
                        QtyIncrement = (decimal)Math.Pow(10, -product.AmountPrecision),
                        BaseCurrency = product.BaseCurrency,
                        IsMarginTradingEnabled = product.AllowTrade != "false"
                    });
                }
            }

            return response;
        }
        public override async Task<IResponse?> GetTickers(IRequest request)
        {
            var gateioTickerRequest = new Models.Request.TickerRequest()
            {
                MarketType = GateIoMarketType.Spot
            };
            IResponse? spotTickerResponse = await _apiProcessor.GetTickerAsync(gateioTickerRequest);

            gateioTickerRequest = new Models.Request.TickerRequest()
            {
                MarketType = GateIoMarketType.Futures
            };
            IResponse? futuresTickerResponse = await _apiProcessor.GetTickerAsync(gateioTickerRequest);

            var instrumentList = new ILElements<Instrument>();

            // A failed or null response for one market still lets the other market's instruments
            // through, so the result may hold spot only, futures only, or nothing.
            if (spotTickerResponse?.IsSuccess == true)
            {
                var spotInstruments = (List<SpotInstrument>)spotTickerResponse.Data.L;

                // Instruments without a positive best ask are dropped, but only when at least one
                // instrument has one, so an all-zero ticker list still comes back whole rather
                // than empty.
                if (spotInstruments.Where(s => s.highest_ask > 0).ToList() is { } filteredSpotInstruments && filteredSpotInstruments.Any())
                {
                    spotInstruments = filteredSpotInstruments;
                }

                foreach (var spotInstrument in spotInstruments)
                {
                    instrumentList.L.Add(spotInstrument.ToDrarenoInstrument());
                }

            }

            if (futuresTickerResponse?.IsSuccess == true)
            {
                var futuresInstruments = (List<FutureInstrument>)futuresTickerResponse.Data.L;

                // Same rule as for spot: filter to instruments with a positive best ask unless
                // that would leave nothing.
                if (futuresInstruments.Where(s => s.highest_ask > 0).ToList() is { } filteredFuturesInstruments && filteredFuturesInstruments.Any())
                {
                    futuresInstruments = filteredFuturesInstruments;
                }
           

                foreach (var futuresInstrument in futuresInstruments)
                {
                    instrumentList.L.Add(futuresInstrument.ToDrarenoInstrument());
                }
            }

            // Built from the ticker lists alone; the raw responses are not returned.
            return new GenericResponse(new RootObject(instrumentList));
        }
        public override async Task<IResponse?> GetHistoricalData(IRequest request)
        {
            // Only the exchange-specific request type is accepted; any other request yields null
            // instead of a call.
            var historicalDataRequest = request as GateIoHistoricalDataRequest;
            if (historicalDataRequest == null)
                return null;
            var result = await _apiProcessor.GetHistoricalDataAsync(historicalDataRequest);
            return result;
        }

        protected override Guid ConnectToTradesWebSocket(Instrument instrument, List<Action<string, IEnumerable<Chart.Interfaces.ICandle>>> liveCallbackList)
        {
            // The instrument type is upper-cased and mapped to a market type; any type other than
            // spot or futures throws here.
            var gateMarketType = (GateIoMarketType)GetProviderMarketType(instrument.Type.ToUpper());

            var symbol = instrument.Symbol;

            switch (gateMarketType)
            {
                case GateIoMarketType.Spot:
                    // Each spot trade message becomes one candle and goes to every registered
                    // callback; null entries in the list are skipped.
                    var spotTradeWebSocketMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<SpotTradesResponse>>(spottradesresponse => liveCallbackList.ForEach(x => x?.Invoke(symbol, new List<CandleObject>() { spottradesresponse.ToCandle() })));
                    return _disposableWebSocketClient.ConnectToSpotTradesWebSocket(spotTradeWebSocketMessageHandler, symbol, IsTestMode);
                case GateIoMarketType.Futures:
                default:
                    // Futures streams are keyed by the part of the symbol before the first dot,
                    // and candles are reported under that shortened symbol, not the instrument's
                    // full symbol.
                    symbol = symbol.Split(Constants.DotChar)[0];
                    // A futures message carries a list of trades, each turned into its own candle
                    // before the callbacks run.
                    var futureTradeWebSocketMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<FutureTradesResponse>>>(futureTradeResponse => liveCallbackList.ForEach(x => x?.Invoke(symbol, futureTradeResponse.Select(t => t.ToCandle()))));
                    return _disposableWebSocketClient.ConnectToFutureTradesWebSocket(futureTradeWebSocketMessageHandler, symbol, IsTestMode);
            }
        }

        protected override object GetProviderMarketType(string marketType)
        {
            // The input is upper-cased again, so callers may pass any casing; the category
            // constants must therefore be upper-case to ever match.
            switch (marketType.ToUpper())
            {
                case Constants.Category_spot:
                    return GateIoMarketType.Spot;
                case Constants.Category_futures:
                    return GateIoMarketType.Futures;
                default:
                    throw new ArgumentOutOfRangeException(Constants.Market_type_must + marketType + Constants.Not_supported);
            }
        }
        protected override void CreateWebSocketClient()
        {
            // Only one socket client is created per client; later calls reuse it, so it carries
            // the keys that were set when it was first made.
            if (_disposableWebSocketClient == null)
            {
                _disposableWebSocketClient = new DisposableGateIoWebSocketClient(this, _secretKey, _apiKey);
            }
        }

        protected override void CloseWebSocketInstance(Guid guid)
        {
            _disposableWebSocketClient.CloseWebSocketInstance(guid);
        }

        public override async Task ChangeOrder(IRequest request)
        {
            // A request of another type gives null here and the next line throws.
            var gateioRequest = request as ChangeOrderRequest;
            var order = gateioRequest.Order;
            var instrument = order.Instrument;

            // A change is done as a cancel followed by a new order, not an in-place edit, so the
            // order is briefly absent from the book.
            switch (instrument.Type.ToUpper())
            {
                case Constants.SPOT:
                    await CancelSpotOrder(order);
                    await CreateSpotOrder(order);
                    break;
                case Constants.FUTURES:
                    await CancelFutureOrder(order);
                    await CreateSpotOrder(order);
                    break;
                default:
                    throw new InvalidOperationException(Constants.Invalid_Instruments_Type + instrument.Type);
            }
        }
        private async Task<SpotOrder> CancelAndResubmitOrder(string orderId, AmendSpotOrderRequest request)
        {
            // The order is cancelled by id first and created again only if the cancel succeeds;
            // otherwise null.
            var cancelorderRequest = new CancelSpotOrderRequest() { OrderId = orderId, IsTestMode = IsTestMode };
            var cancelorderResponse = await _apiProcessor.CancelSpotOrdersAsync(cancelorderRequest);
            if (cancelorderResponse.IsSuccess == true)
            {
                return await _apiProcessor.CreateSpotOrdersAsync(request);
            }
            return null;
        }
        private async Task<FutureOrder> CancelAndResubmitOrder(AmendFutureOrderRequest request)
        {
            // The futures order is cancelled by the request's id and recreated only after a
            // successful cancel.
            var cancelorderRequest = new CancelFutureOrderRequest() { OrderId = request.OrderId, IsTestMode = IsTestMode };
            var cancelorderResponse = await _apiProcessor.CancelFuturesOrderAsync(cancelorderRequest);
            if (cancelorderResponse.IsSuccess == true)
            {
                return await _apiProcessor.CreateFuturesOrderAsync(request);
            }
            return null;
        }
        public override void Disconnect()
        {
            // Local positions, orders and assets are cleared before sockets close, so listeners
            // see empty state at once.
            _positionCollection?.Clear();
            _orderCollection?.Clear();
            _assetCollection?.Clear();

            if (_disposableWebSocketClient != null)
            {
                // Private sockets are closed only for a private session and only when their id was
                // set.
                if (IsPrivate)
                {
                    if (_privateSpotGuid != Guid.Empty)
                    {
                        _disposableWebSocketClient.CloseWebSocketInstance(_privateSpotGuid);
                        _disposableWebSocketClient.Dispose();
                    }

                    if (_privateFutureGuid != Guid.Empty)
                    {
                        _disposableWebSocketClient.CloseWebSocketInstance(_privateFutureGuid);
                        _disposableWebSocketClient.Dispose();
                    }
                }
            }

            // Market-data sockets are released whether or not the session was private.
            UnsubcribeMarketDataWebSockets();
        }

        public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate, DateTime endDate)
        {
            // Any selected type other than the spot category is treated as futures.
            if (dataSeriesParams.SelectedType == Constants.Category_spot)
            {
                var spotKlineRequest = new SpotKLineCandlestickRequest()
                {
                    Interval = ConvertDataSeriesValueToTimeString(dataSeriesParams.DataSeriesValue, EnumHelper.ToAbbr(dataSeriesParams.DataSeriesType)),
                    Symbol = dataSeriesParams.Instrument.Symbol,
                    Start = startDate,
                    End = endDate,
                    Limit = Constants.Min_candles,
                    Category = dataSeriesParams.SelectedType
                };
                // The limit is set to the constant just above, so this clamp only matters if the
                // initializer changes; it keeps the limit at most the constant and never zero.
                if (spotKlineRequest.Limit == 0 || spotKlineRequest.Limit > Constants.Min_candles)
                    spotKlineRequest.Limit = Constants.Min_candles;
                spotKlineRequest.IsTestMode = IsTestMode;
                return spotKlineRequest;
            }
            else
            {
                var futureKlineRequest = new FutureKLineCandlestickRequest()
                {
                    Interval = ConvertDataSeriesValueToTimeString(dataSeriesParams.DataSeriesValue, EnumHelper.ToAbbr(dataSeriesParams.DataSeriesType)),
                    Symbol = dataSeriesParams.Instrument.Symbol,
                    Start = startDate,
                    End = endDate,
                    Limit = Constants.Min_candles,
                    Category = dataSeriesParams.SelectedType
                };
                if (futureKlineRequest.Limit == 0 || futureKlineRequest.Limit > Constants.Min_candles)
                    futureKlineRequest.Limit = Constants.Min_candles;
                futureKlineRequest.IsTestMode = IsTestMode;
                return futureKlineRequest;
            }
        }

        public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            // No instrument means no request; callers get null.
            if (dataSeriesParams.Instrument == null)
                return null;

            var depthDataRequest = new DepthDataRequest
            {
                Symbol = dataSeriesParams.Instrument.Symbol
            };

            // Any instrument type other than spot is requested from the futures market.
            if (dataSeriesParams.Instrument.Type.ToUpper() == Constants.SPOT)
            {
                depthDataRequest.MarketType = GateIoMarketType.Spot;
            }
            else
            {
                depthDataRequest.MarketType = GateIoMarketType.Futures;
            }
            // The depth request always asks for 20 price levels.
            depthDataRequest.Levels = 20;
            return depthDataRequest;
        }

        /// <summary>
        /// async void: exceptions here are not seen by the caller, and the method returns before
        /// the subscription is in place.
        /// </summary>
        public override async void SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            if (!(request is DepthDataRequest depthDataRequest))
                return;

            ConcurrentDictionary<string, Guid> subscriptions;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> callbacks;
            ConcurrentDictionary<string, OrderBook> runningOrderBooks;

            // Spot and futures keep separate subscription, callback and book maps, so the same
            // symbol can be followed in both markets at once.
            if (depthDataRequest.MarketType == GateIoMarketType.Futures)
            {
                subscriptions = _depthFuturesSubscriptions;
                callbacks = _depthFuturesCallbacks;
                runningOrderBooks = ams;
            }
            else
            {
                subscriptions = _depthSpotSubscriptions;
                callbacks = _depthSpotCallbacks;
                runningOrderBooks = amt;
            }

            RequestTuple<DepthResponse> requestTuple;

            switch (depthDataRequest.MarketType)
            {
                case GateIoMarketType.Futures:
                    requestTuple = await _apiProcessor.GetFutureOrderBookAsync(depthDataRequest);
                    break;
                case GateIoMarketType.Spot:
                default:
                    requestTuple = await _apiProcessor.GetSpotOrderBookAsync(depthDataRequest);
                    break;
            }

            // The book is fetched over REST before any socket is opened, so a snapshot exists when
            // streamed updates start arriving.
            var data = (requestTuple.Data as GenericResponse);

            if (depthDataRequest.MarketType == GateIoMarketType.Futures || depthDataRequest.MarketType == GateIoMarketType.Spot)
            {
                var orderBook = data.RawData as OrderBook;

                var symbol = depthDataRequest.Symbol;

                if (depthDataRequest.MarketType == GateIoMarketType.Futures)
                {
                    // Futures books are tracked under the part of the symbol before the dot,
                    // matching the key used by the trade stream; a symbol without a dot is kept
                    // whole.
                    var symbolComponents = depthDataRequest.Symbol?.Split(Constants.DotChar);

                    if (symbolComponents is { Length: > 1 })
                    {
                        symbol = symbolComponents[0];
                    }
                }

                // The request is stored per callback so it can be found again on unsubscribe; a
                // callback already stored keeps its first request.
                _orderBookRequestSubscriptions.TryAdd(callback, request);

                // The first subscriber for a symbol sets up the callback list, the running book
                // and, if needed, the socket; later subscribers take the other branch.
                if (!callbacks.ContainsKey(symbol))
                {
                    callbacks.TryAdd(symbol, new List<Action<string, OrderBookResult, int?>> { callback });

                    subscriptions.TryGetValue(symbol, out Guid connectionId);

                    // A book still held for the symbol seeds the new snapshot with its levels;
                    // otherwise the snapshot starts with empty sides.
                    if (runningOrderBooks.TryGetValue(symbol, out var savedOrderBook))
                    {
                        orderBook.ResultBids = savedOrderBook.Bids;
                        orderBook.TransformAsks(savedOrderBook.Asks);
                    }
                    else
                    {
                        orderBook.Bids = new List<Core.DataProviders.Common.OrderBooks.Order>();
                        orderBook.Asks = new List<Core.DataProviders.Common.OrderBooks.Order>();
                    }

                    // The fresh snapshot replaces any stored book, so later updates apply to this
                    // one.
                    runningOrderBooks.AddOrUpdate(symbol, _ => orderBook, (_, v) => orderBook);

                    // A socket is opened only when no connection is recorded for the symbol, so
                    // one socket serves every callback on that symbol.
                    if (connectionId == Guid.Empty)
                    {
                        if (depthDataRequest.MarketType == GateIoMarketType.Futures)
                        {
                            connectionId = _disposableWebSocketClient.ConnectToOrderBook(symbol, callbacks,
                                new WebSocketMessageHandler<GateIoWebSocketResponse<FutureOrderBookResponse>>(GetOrderBookFutureUpdates));
                        }
                        else
                        {
                            connectionId = _disposableWebSocketClient.ConnectToOrderBook(symbol, callbacks,
                                new WebSocketMessageHandler<GateIoWebSocketResponse<SpotOrderBookUpdateResponse>>(GetOrderBookSpotUpdates));
                        }
                    }

                    // The connection id is recorded even when it was already known, keeping the
                    // map in step with the callback list.
                    subscriptions.AddOrUpdate(symbol, _ => connectionId, (_, _) => connectionId);
                }
                else
                {
                    // Another subscriber may have removed the symbol between the check and this
                    // lookup; the new callback is then dropped.
                    if (!callbacks.TryGetValue(symbol, out var savedCallbacks))
                        return;

                    savedCallbacks?.Add(callback);

                    // Later subscribers get a snapshot that carries the running book's levels and
                    // becomes the stored book.
                    if (runningOrderBooks.TryGetValue(symbol, out var savedOrderBook))
                    {
                        orderBook.ResultBids = savedOrderBook.Bids;
                        orderBook.ResultAsks = savedOrderBook.Asks;

                        orderBook = runningOrderBooks.AddOrUpdate(symbol, orderBook, (_, _) => orderBook);
                    }
                }
            }
        }

        public override void UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            if (!(request is DepthDataRequest depthDataRequest))
                return;

            ConcurrentDictionary<string, Guid> subscriptions;
            ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> callbacks;
            ConcurrentDictionary<string, OrderBook> runningOrderBooks;

            if (depthDataRequest.MarketType == GateIoMarketType.Futures)
            {
                subscriptions = _depthFuturesSubscriptions;
                callbacks = _depthFuturesCallbacks;
                runningOrderBooks = ams;
            }
            else
            {
                subscriptions = _depthSpotSubscriptions;
                callbacks = _depthSpotCallbacks;
                runningOrderBooks = amt;
            }

            // Unsubscribe uses the symbol as given, without the futures shortening applied on
            // subscribe.
            if (!callbacks.ContainsKey(depthDataRequest.Symbol))
                return;

            if (!callbacks.TryGetValue(depthDataRequest.Symbol, out var subscribedCallbacks))
                return;

            _orderBookRequestSubscriptions.TryRemove(callback, out _);

            // With other callbacks still registered, only this one is removed and the socket stays
            // open.
            if (subscribedCallbacks.Count > 1)
            {
                subscribedCallbacks.Remove(callback);
            }
            else
            {
                // The last callback closes the socket and drops the book and callback list, so a
                // later subscribe starts from a fresh snapshot.
                if (subscriptions.ContainsKey(depthDataRequest.Symbol))
                {
                    subscriptions.TryRemove(depthDataRequest.Symbol, out Guid connectionId);
                    _disposableWebSocketClient.CloseWebSocketInstance(connectionId);
                }

                if (runningOrderBooks.ContainsKey(depthDataRequest.Symbol))
                {
                    runningOrderBooks.TryRemove(depthDataRequest.Symbol, out _);
                }

                if (callbacks.TryRemove(depthDataRequest.Symbol, out var savedCallback))
                {
                    savedCallback.Remove(callback);
                }
            }

            // The shared cached book is cleared on every unsubscribe, whatever the symbol.
            _orderBook = null;
        }
        public override async Task SubmitOrder(IRequest request)
        {
            var marketOrderRequest = request as OrderRequest;
            var order = marketOrderRequest.Order;
            var instrument = order.Instrument;

            switch (instrument.Type.ToUpper())
            {
                case Constants.SPOT:
                    // Spot orders not yet routed here and sent from a non-private session get
                    // their bid and ask set to the quote currency's USDT price before sending.
                    if (order.RouteOut != Exchange.GateIo.ToString() && !IsPrivate)
                    {
                        var usdtPrice = await _apiProcessor.GetSpotUsdtPrice(order.Instrument.QuoteCurrency);

                        order.Instrument.Tick.Bid = usdtPrice;
                        order.Instrument.Tick.Ask = usdtPrice;
                    }

                    await CreateSpotOrder(order);

                    break;

                case Constants.FUTURES:
                    // Futures orders start from an empty tick that names only the symbol, so any
                    // old prices are cleared.
                    order.Instrument.Tick = new Tick{ InstrumentName = order.Instrument.Symbol };
                    await CreateFutureOrder(order);

                    break;

                default:
                    throw new InvalidOperationException(Constants.Invalid_Instruments_Type + instrument.Type);
            }

        }

        /// <summary>
        /// Only GTC, FOK and IOC map to an exchange value; any other choice throws, and the
        /// post-only flag is not used in the mapping.
        /// </summary>
        private GateIoTimeInForce ToTimeInForceType(Common.Enums.TimeInForce timeInForce, bool postOnly)
        {
            switch (timeInForce)
            {
                case Common.Enums.TimeInForce.GTC:
                    return GateIoTimeInForce.GTC;

                case Common.Enums.TimeInForce.FOK:
                    return GateIoTimeInForce.FOK;

                case Common.Enums.TimeInForce.IOC:
                    return GateIoTimeInForce.IOC;

                default:
                    throw new ArgumentOutOfRangeException("Not supported time in force option: " + timeInForce + ".");
            }
        }

        private async Task CreateSpotOrder(Core.Market.Order order, ITradingOptions? options = null)
        {
            // With take-profit or stop-loss options, the order is placed as trigger orders plus
            // the combined TP/SL call, and the plain order path below is skipped.
            if (options is TakeProfitStopLossOptions tpSlOptions)
            {
                IRequest takeProfitOrderRequest = null;
                IRequest stopLossOrderRequest = null;
                // Each leg is built only when its price is set, so either, both or neither may be
                // sent.
                var takeProfitPrice = tpSlOptions.TakeProfitPrice;
                if (takeProfitPrice != null)
                {
                    switch (order.Instrument.Type.ToUpper())
                    {
                        case Constants.SPOT:
                            var spotTakeProfitOrderRequest = new CreateSpotPriceTriggeredOrderRequest
                            {
                                Market = order.Instrument.Symbol,
                                Trigger = new GateIoSpotPriceTrigger
                                {
                                    QuantityType = GateIoPriceTriggeredQuantityType.Fixed,
                                    StrategyType = GateIoPriceTriggeredStrategy.GreaterThanOrEqualTo,
                                    Price = takeProfitPrice.Value
                                },
                                Put = new GateIoSpotPriceTriggerOrderPut()
                                {
                                    Symbol = order.Instrument.Symbol,
                                    Account = Constants.Normal,
                                    Price = order.LimitPrice,
                                    Type = order.GetOrderType(),
                                    Amount = Math.Abs(order.Quantity),
                                }
                            };
                            // Time in force is set only when a limit price is present.
                            if (spotTakeProfitOrderRequest.Put.Price != null)
                            {
                                // A post-only entry with a non-empty value switches the time in
                                // force to POC; the lookup gives a default pair when the key is
                                // absent.
                                var postOnly = order.Params.FirstOrDefault(o => o.Key == Constants.POST_ONLY);
                                spotTakeProfitOrderRequest.Put.TimeInForce =
                                            ToTimeInForceType(!string.IsNullOrEmpty(postOnly.Value)
                                                                ? Common.Enums.TimeInForce.POC
                                                                : order.TimeInForce,
                                                              spotTakeProfitOrderRequest.Put.Type == GateIoOrderType.Market);
                            }
                            // Spot trigger orders are sent at once; futures trigger requests are
                            // only built and kept here.
                            await _apiProcessor.CreateSpotPriceTriggeredOrdersAsync(spotTakeProfitOrderRequest);
                            break;

                        case Constants.FUTURES:
                            // Futures size is cleaned first and then truncated to a whole number
                            // of contracts.
                            order.Quantity = SanitizeFuturesQuantity(order.Quantity);
                            var futuresTakeProfitOrderRequest = new CreateFuturePriceTriggeredOrderRequest
                            {
                                Contract = order.Instrument.Symbol,
                                Initial = new GateIoFuturePriceTriggerInitial
                                {
                                    Price = order.LimitPrice,
                                    Size = (long)order.Quantity,
                                    Type = order.GetOrderType(),
                                    Settle = Constants.USDT,
                                    ReduceOnly = order.ReduceOnly
                                },
                                Trigger = new GateIoFuturePriceTrigger
                                {
                                    OrderType = GateIoFuturesPositionCloseType.CloseShort,
                                    StrategyType = GateIoPriceTriggeredStrategy.GreaterThanOrEqualTo,
                                    Price = takeProfitPrice.Value
                                }
                            };
                            if (futuresTakeProfitOrderRequest.Initial.Type != "market")
                            {
                                var postOnly = order.Params.FirstOrDefault(o => o.Key == Constants.POST_ONLY);
                                futuresTakeProfitOrderRequest.Initial.TimeInForce =
                                                ToTimeInForceType(!string.IsNullOrEmpty(postOnly.Value)
                                                                    ? Common.Enums.TimeInForce.POC
                                                                    : order.TimeInForce,
                                                                  futuresTakeProfitOrderRequest.Initial.Type == "market");
                                futuresTakeProfitOrderRequest.Initial.IceBergSize = (int)order.IcebergQuantity;
                            }
                            futuresTakeProfitOrderRequest.Initial.IceBergSize = (int)order.IcebergQuantity;
                            takeProfitOrderRequest = futuresTakeProfitOrderRequest;
                            break;

                        default:
                            throw new InvalidOperationException(Constants.Invalid_Instruments_Type + order.Instrument.Type);
                    }
                }
                var stopLossPrice = tpSlOptions.StopLossPrice;
                if (stopLossPrice != null)
                {
                    switch (order.Instrument.Type.ToUpper())
                    {
                        case Constants.SPOT:
                            var spotStopLossOrderRequest = new CreateSpotPriceTriggeredOrderRequest
                            {
                                Market = order.Instrument.Symbol,
                                Trigger = new GateIoSpotPriceTrigger
                                {
                                    QuantityType = GateIoPriceTriggeredQuantityType.Fixed,
                                    StrategyType = GateIoPriceTriggeredStrategy.LessThanOrEqualTo,
                                    Price = stopLossPrice.Value
                                },
                                Put = new GateIoSpotPriceTriggerOrderPut()
                                {
                                    Symbol = order.Instrument.Symbol,
                                    Account = Constants.Normal,
                                    Price = order.LimitPrice,
                                    Type = order.GetOrderType(),
                                    Amount = Math.Abs(order.Quantity),
                                }
                            };
                            if (spotStopLossOrderRequest.Put.Price != null)
                            {
                                var postOnly = order.Params.FirstOrDefault(o => o.Key == Constants.POST_ONLY);
                                spotStopLossOrderRequest.Put.TimeInForce =
                                               ToTimeInForceType(!string.IsNullOrEmpty(postOnly.Value)
                                                                    ? Common.Enums.TimeInForce.POC
                                                                    : order.TimeInForce,
                                                                 spotStopLossOrderRequest.Put.Type == GateIoOrderType.Market);
                            }
                            await _apiProcessor.CreateSpotPriceTriggeredOrdersAsync(spotStopLossOrderRequest);
                            break;

                        case Constants.FUTURES:
                            order.Quantity = SanitizeFuturesQuantity(order.Quantity);
                            var futuresStopLossOrderRequest = new CreateFuturePriceTriggeredOrderRequest
                            {
                                Contract = order.Instrument.Symbol,
                                Initial = new GateIoFuturePriceTriggerInitial
                                {
                                    Price = order.LimitPrice,
                                    Size = (long)order.Quantity,
                                    Type = order.GetOrderType(),
                                    Settle = Constants.USDT,
                                    ReduceOnly = order.ReduceOnly
                                },
                                Trigger = new GateIoFuturePriceTrigger
                                {
                                    OrderType = GateIoFuturesPositionCloseType.CloseLong,
                                    StrategyType = GateIoPriceTriggeredStrategy.LessThanOrEqualTo,
                                    Price = stopLossPrice.Value
                                }
                            };
                            if (futuresStopLossOrderRequest.Initial.Type != "market")
                            {
                                var postOnly = order.Params.FirstOrDefault(o => o.Key == Constants.POST_ONLY);
                                futuresStopLossOrderRequest.Initial.TimeInForce =
                                ToTimeInForceType(!string.IsNullOrEmpty(postOnly.Value)
                                                    ? Common.Enums.TimeInForce.POC
                                                    : order.TimeInForce,
                                                 futuresStopLossOrderRequest.Initial.Type == "market");
                            }
                            futuresStopLossOrderRequest.Initial.IceBergSize = (int)order.IcebergQuantity;
                            stopLossOrderRequest = futuresStopLossOrderRequest;
                            break;

                        default:
                            throw new InvalidOperationException("Not supported instrument type: " + order.Instrument.Type);
                    }
                }
                IResponse response = new GenericResponse();
                IRequest request = default;
                // The combined TP/SL call goes out after the legs; futures send a request wrapping
                // the options and read the reply as a list of confirmed orders.
                switch (order.Instrument.Type.ToUpper())
                {
                    case Constants.SPOT:
                        response = await _apiProcessor.PlaceTakeProfitStopLossOrder(tpSlOptions);
                        break;

                    case Constants.FUTURES:
                        request = new TakeProfitStopLossOptionsRequest()
                        {
                            InstrumentType = order.Instrument.Type,
                            InstrumentName = order.Instrument.Symbol,
                            TpslOptions = tpSlOptions
                        };
                        response = (ApiTakeProfitStopLossResponse<List<FutureConfirmOrderResponse>>)await _apiProcessor.PlaceTakeProfitStopLossOrder(request);
                        break;

                    default:
                        throw new InvalidCastException($"TakeProfitStopLoss Order of Type {order.Instrument.Type} is unavailable");
                }
                // One notification covers the combined call; for spot the request passed on is the
                // default value.
                PushOrderNotification(response, order, Constants.REQUEST_MODE, default, request);
                return;
            }

            CreateSpotOrderRequest spotOrderRequest;
            CreateFutureOrderRequest futureOrderRequest;
            switch (order.Instrument.Type.ToUpper())
            {
                case Constants.SPOT:

                    spotOrderRequest = new CreateSpotOrderRequest()
                    {
                        IsTestMode = IsTestMode,
                        Symbol = order.Instrument.Symbol,
                        Amount = Math.Abs(order.Quantity),
                        AveragePrice = order.AveragePrice,
                        LimitPrice = order.LimitPrice,
                        OrderType = order.GetOrderType(),
                        TriggerPriceType = order.TriggerPriceType,
                        Price = order.StopPrice,
                        ClientOrderId = order.LocalOrderNumber,
                        IsAutoBorrowed = Constants.No_enum,
                        PercentRepaid = Constants.No_enum,
                        IsAutoRepay = Constants.No_enum,
                };
                    var postOnly = order.Params.FirstOrDefault(o => o.Key == Constants.POST_ONLY);
                    spotOrderRequest.Tif =
                                ToTimeInForceType(!string.IsNullOrEmpty(postOnly.Value)
                                                    ? Common.Enums.TimeInForce.POC
                                                    : order.TimeInForce,
                                                  spotOrderRequest.OrderType == GateIoOrderType.Market);
                    // The route is set before sending, so the order counts as routed here even if
                    // the call fails.
                    order.RouteOut = Exchange.GateIo.ToString();

                    PushOrderNotification(await _apiProcessor.CreateSpotOrdersAsync(spotOrderRequest), order, Constants.REQUEST_MODE);
                    break;

                case Constants.FUTURES:
                    // Futures size keeps its sign and is truncated to whole contracts after
                    // cleaning.
                    order.Quantity = SanitizeFuturesQuantity(order.Quantity);
                    futureOrderRequest = new CreateFutureOrderRequest()
                    {
                        IsTestMode = IsTestMode,
                        Contract = order.Instrument.Symbol,
                        Settle = Constants.USDT,
                        Size = (long)order.Quantity,
                        Iceberg = (int)order.IcebergQuantity,
                        Price = order.LimitPrice,
                        ClosePosition = false,
                        ReduceOnly = order.ReduceOnly,
                        Text = order.LocalOrderNumber == null ? "" : $"{order.LocalOrderNumber}",
                        Tif = ToTimeInForceType(order.TimeInForce, order.Params.Any(o => o.Key == Constants.POST_ONLY)),
                        ConfirmationOptions = options as ApiFuturesConfirmationOptions,
                        Tpsl = order.Tpsl,
                    };
                    order.RouteOut = Exchange.GateIo.ToString();
                    var futureOrder = await _apiProcessor.CreateFuturesOrderAsync(futureOrderRequest);

                    PushOrderNotification(futureOrder, order, Constants.REQUEST_MODE);
                    break;

                default:
                    throw new InvalidOperationException(Constants.Invalid_Instruments_Type + order.Instrument.Type);
            }
        }
        private async Task<SpotOrder> ResubmitOrder(CreateSpotOrderRequest request)
        {
            // Cancellation uses the client order id, and the order is created again only if the
            // cancel succeeds; otherwise null.
            var cancelorderRequest = new CancelSpotOrderRequest() { OrderId = request.ClientOrderId, IsTestMode = request.IsTestMode };
            var cancelorderResponse = await _apiProcessor.CancelSpotOrdersAsync(cancelorderRequest);
            if (cancelorderResponse.IsSuccess == true)
            {
                return await _apiProcessor.CreateSpotOrdersAsync(request);
            }
            else
            {
                return null;
            }
        }

        private async Task<SpotPriceTriggeredOrderResponse> ResubmitOrder(CreateSpotPriceTriggeredOrderRequest request)
        {
            // The trigger order is found by the text on its put leg and recreated only after a
            // successful cancel.
            var cancelRequest = new CancelPriceTriggeredOrderRequest() { OrderId = request.Put.Text, IsTestMode = request.IsTestMode };
            var cancelResponse = await _apiProcessor.CancelSpotPriceTriggeredOrdersAsync(cancelRequest);
            if (cancelResponse.IsSuccess == true)
            {
                return await _apiProcessor.CreateSpotPriceTriggeredOrdersAsync(request);
            }
            return null;
        }

        private async Task<FutureOrder> ResubmitOrder(CreateFutureOrderRequest request)
        {
            // The futures order is found by its text field and recreated only after a successful
            // cancel.
            var cancelRequest = new CancelFutureOrderRequest() { OrderId = request.Text, IsTestMode = request.IsTestMode };
            var cancelResponse = await _apiProcessor.CancelFuturesOrderAsync(cancelRequest);
            if (cancelResponse.IsSuccess == true)
            {
                return await _apiProcessor.CreateFuturesOrderAsync(request);
            }
            else
            {
                return null;
            }
        }
        private async Task<SpotPriceTriggeredOrderResponse> ResubmitOrder(CreateFuturePriceTriggeredOrderRequest request)
        {
            // The futures trigger order is found by the text on its initial leg.
            var cancelRequest = new CancelPriceTriggeredOrderRequest() { OrderId = request.Initial.Text, IsTestMode = request.IsTestMode };
            var cancelResponse = await _apiProcessor.CancelFutureTriggeredOrdersAsync(cancelRequest);
            if (cancelResponse.IsSuccess == true)
            {
                return await _apiProcessor.CreateSpotPriceTriggeredOrdersAsync(request);
            }
            return null;
        }
        public override async Task CancelOrder(IRequest request)
        {
            var gateioRequest = request as CancelOrderRequest;
            var order = gateioRequest.Order;
            var instrument = order.Instrument;

            switch (instrument.Type.ToUpper())
            {
                case Constants.SPOT:
                    await CancelSpotOrder(order);
                    break;
                case Constants.FUTURES:
                    await CancelFutureOrder(order);
                    break;
                default:
                    throw new InvalidOperationException(Constants.Invalid_Instruments_Type + instrument.Type);
            }
        }

        private async Task CancelSpotOrder(Core.Market.Order order)
        {
            CancelSpotOrderRequest request;
            // The exchange id is used when known; otherwise the local order number serves as the
            // id to cancel.
            if (order.Id != null)
            {
                request = new CancelSpotOrderRequest
                {
                    IsTestMode = IsTestMode,
                    OrderId = order.Id,
                    Symbol = order.Instrument.Symbol
                };
            }
            else
            {
                request = new CancelSpotOrderRequest
                {
                    IsTestMode = IsTestMode,
                    OrderId = order.LocalOrderNumber,
                    Symbol = order.Instrument.Symbol
                };
            }

            PushOrderNotification(await _apiProcessor.CancelSpotOrdersAsync(request), order, Constants.REQUEST_MODE);
        }

        private async Task CancelFutureOrder(Core.Market.Order order)
        {
            CancelFutureOrderRequest request;
            // Same choice as for spot: exchange id first, then the local order number.
            if (order.Id != null)
            {
                request = new CancelFutureOrderRequest
                {
                    IsTestMode = IsTestMode,
                    OrderId = order.Id
                };
            }
            else
            {
                request = new CancelFutureOrderRequest
                {
                    IsTestMode = IsTestMode,
                    OrderId = order.LocalOrderNumber
                };
            }
            PushOrderNotification(await _apiProcessor.CancelFuturesOrderAsync(request), order, Constants.REQUEST_MODE);
        }
    }
}
