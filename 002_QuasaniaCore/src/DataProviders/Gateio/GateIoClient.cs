/*
 * Connects a trading client to Gate.io spot and futures markets. The constructor registers one
 * handler per user-data and order-book message type, then applies any configuration and seeds
 * three sub-accounts. Configure turns the API keys into a request processor. Connect checks the
 * keys and opens the streams. Trade, depth and historical-data requests are sent to the spot or
 * futures path based on the instrument type, and order changes cancel an order and then resubmit
 * it. One websocket client, created by CreateWebSocketClient, is shared by trade streams, depth
 * unsubscription and Disconnect. Those calls use it without a null check, so it must be created
 * first.
 */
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
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Models.Request;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.GateIo.Websockets;
using Quasania.Core.DataProviders.GateIo.Websockets.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.GateIo
{
    public partial class GateIoClient : CommonClient
    {
        private const string Method = "GET";
        /// <summary>
        /// Holds the handlers the constructor registers. It is how incoming websocket messages
        /// reach the spot, futures, balance and position methods of this client.
        /// </summary>
        private readonly UserDataWebSocketMessages _userDataWebSocketMessages;
        /// <summary>
        /// Created once by CreateWebSocketClient with the API keys current at that moment and
        /// reused for every stream afterwards. The websocket methods here call it directly, so they
        /// need it to exist first.
        /// </summary>
        private DisposableGateIoWebSocketClient _disposableWebSocketClient;
        /// <summary>
        /// Set to null by each UnSubscribeFromDepth call that finds the symbol, even when other
        /// callbacks for that symbol remain.
        /// </summary>
        private BaseSpotOrderBookResponse _orderBook;
        private double _timeOffset;
        /// <summary>
        /// Guid.Empty means no private stream of that market is open, and Disconnect then skips
        /// closing it.
        /// </summary>
        private Guid _privateFutureGuid;
        private Guid _privateSpotGuid;
        /// <summary>
        /// Keyed by the callback delegate itself. UnSubscribeFromDepth removes an entry by passing
        /// the same delegate that was used to subscribe.
        /// </summary>
        private readonly ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest> _orderBookRequestSubscriptions = new ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest>();
        private List<SpotOrderBookUpdateResponse> _last10Bids = new List<SpotOrderBookUpdateResponse>();
        private object _subscriptionLocker = new object();
        /// <summary>
        /// With an initial and maximum count of 1, at most one caller can hold this semaphore at a
        /// time.
        /// </summary>
        private SemaphoreSlim _spotReplayLock = new SemaphoreSlim(1, 1);
        private ConcurrentQueue<SpotOrderBookUpdateResponse> _messageQueue = new ConcurrentQueue<SpotOrderBookUpdateResponse>();

        /// <summary>
        /// A null configuration leaves the keys, processor and test mode unset until Configure is
        /// called. Handlers are registered whether or not a configuration is given.
        /// </summary>
        public GateIoClient(ClientConfiguration configuration = null)
        {
            // Must be created before Configure runs, because Configure hands this instance to the
            // new API processor. Creating it later would leave the processor with a null client.
            _requestClient = new RequestClient();
            _userDataWebSocketMessages = new UserDataWebSocketMessages();

            _userDataWebSocketMessages.SpotBookSnapshotMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<SpotOrderBookSnapshotResponse>>(HandleDepthRawSpotSnapshot);
            _userDataWebSocketMessages.SpotBookUpdateMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<SpotOrderBookUpdateResponse>>(HandleDepthRawSpotUpdateSnapshot);
            _userDataWebSocketMessages.FutureBookUpdateMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<FutureOrderBookResponse>>(GetOrderBookFutureUpdates);

            _userDataWebSocketMessages.LegacySpotOrderBookSnapshotMessageHandler = new WebSocketMessageHandler<GateIoLegacyWebSocketResponse<LegacySpotOrderBookSnapshot>>(HandleDepthSpotLegacySnapshot);
            _userDataWebSocketMessages.LegacySpotOrderBookUpdateMessageHandler = new WebSocketMessageHandler<GateIoLegacyWebSocketResponse<object>>(OnSpotOrderBookUpdate);

            _userDataWebSocketMessages.SpotOrderUpdateMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<SpotOrderResponse>>>(OnSpotOrdersUpdate);
            _userDataWebSocketMessages.SpotPriceTriggeredOrdersUpdateMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<SpotPriceTriggeredOrderResponseWs>>(OnSpotPriceOrdersUpdate);
            _userDataWebSocketMessages.SpotBalanceUpdateMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<SpotBalanceResponse>>>(OnSpotBalancesUpdate);
            _userDataWebSocketMessages.FuturesOrdersUpdateHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<FutureOrderResponse>>>(OnFuturesOrdersUpdate);
            _userDataWebSocketMessages.FuturesAutoOrdersUpdateHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<FuturesAutoOrderResponse>>>(OnFuturesAutoOrdersUpdate);
            _userDataWebSocketMessages.FuturesPositionsUpdateHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<FuturePositionsResponseItem>>>(OnFuturesPositionsUpdate);

            if (configuration != null)
            {
                Configure(configuration);
            }

            // The three sub-accounts are keyed by their own names. This replaces any dictionary
            // set earlier, including by Configure.
            SubAccounts = new Dictionary<string, SubAccount>
            {
                [Constants.MainAccountVersion2] = new SubAccount{Name = Constants.MainAccountVersion2},
                [Constants.SpotAccountVersion2] = new SubAccount{Name = Constants.SpotAccountVersion2},
                [Constants.FuturesAccountVersion2] = new SubAccount{Name = Constants.FuturesAccountVersion2}
            };
        }

        /// <summary>
        /// Each call builds a new processor with a new APICacheManager, so reconfiguring starts
        /// from an empty cache. An existing websocket client keeps the keys it was created with.
        /// </summary>
        public override void Configure(ClientConfiguration clientConfiguration)
        {
            _apiKey = clientConfiguration.ApiKey;
            _secretKey = clientConfiguration.SecretKey;
            ConnectionId = clientConfiguration.ConnectionId;
            IsTestMode = clientConfiguration.IsTestMode;
            _apiProcessor = new GateIoApiProcessor(_apiKey, _secretKey, new APICacheManager());
            _apiProcessor.SetCacheTime(clientConfiguration.CacheTime);
            _apiProcessor.RequestClient = _requestClient;
        }

        public override async Task<bool> Connect(IRequest? request)
        {
            // With keys, the keys are tested and the account read before the user-data streams
            // open; the balances and positions are loaded once the streams are up. Without keys
            // only the market data is used.
            if (IsPrivate && (!await TestConnectionAsync() || !await InitAccount()))
                return false;

            // Runs whether or not keys are present. A false result stops Connect before balances
            // and positions are read.
            if (!await ConnectToUserDataWebSocket())
                return false;

            if (IsPrivate)
            {
                await GetAccountBalance();
                await GetExistingPositions();
            }
            return true;
        }
        /// <summary>
        /// Any request that is not a KLineCandlestickRequestBase returns null rather than throwing.
        /// </summary>
        public override async Task<IResponse?> GetHistoricalData(IRequest request)
        {
            var historicalDataRequest = request as KLineCandlestickRequestBase;
            if (historicalDataRequest == null)
                return null;
            var result = await GetHistoricalDataAsync(historicalDataRequest);
            return result;
        }

        protected override Guid ConnectToTradesWebSocket(Instrument instrument, List<Action<string, IEnumerable<Chart.Interfaces.ICandle>>> liveCallbackList)
        {
            // GetProviderMarketType throws for any type other than spot or futures. The default
            // branch below therefore only ever receives Futures.
            var gateMarketType = (GateIoMarketType)GetProviderMarketType(instrument.Type.ToUpper());

            var symbol = instrument.Symbol;

            switch (gateMarketType)
            {
                case GateIoMarketType.Spot:
                    // Each spot trade message becomes one candle and goes to every registered
                    // callback (HandleSpotCandleUpdate); null entries in the list are skipped.
                    var spotTradeWebSocketMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<SpotTradesResponse>>(spottradesresponse => HandleSpotCandleUpdate(spottradesresponse, liveCallbackList, symbol));
                    return _disposableWebSocketClient.ConnectToSpotTradesWebSocket(spotTradeWebSocketMessageHandler, symbol, IsTestMode);
                case GateIoMarketType.Futures:
                default:
                    // Keeps the part before the first DotChar. A symbol without that separator
                    // passes through unchanged, because Split then returns the whole string.
                    symbol = symbol.Split(Constants.DotChar)[0];
                    // A futures message carries a list of trades; HandleFutureCandleUpdate turns
                    // the first into a candle before the callbacks run.
                    var futureTradeWebSocketMessageHandler = new WebSocketMessageHandler<GateIoWebSocketResponse<List<FutureTradesResponse>>>(futureTradeResponse => HandleFutureCandleUpdate(futureTradeResponse, liveCallbackList, symbol));
                    return _disposableWebSocketClient.ConnectToFutureTradesWebSocket(futureTradeWebSocketMessageHandler, symbol, IsTestMode);
            }
        }

        /// <summary>
        /// Upper-cases the input before matching it against the category constants. Any other value
        /// throws ArgumentOutOfRangeException with a message built from the constants and the
        /// original text.
        /// </summary>
        protected override object GetProviderMarketType(string marketType)
        {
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
        /// <summary>
        /// Calling it again is harmless: only the first call creates the client, and later calls
        /// keep that instance.
        /// </summary>
        protected override void CreateWebSocketClient()
        {
            if (_disposableWebSocketClient == null)
            {
                _disposableWebSocketClient = new DisposableGateIoWebSocketClient(this, _secretKey, _apiKey);
            }
        }

        /// <summary>
        /// Requires CreateWebSocketClient to have run, since the client is used without a null
        /// check.
        /// </summary>
        protected override void CloseWebSocketInstance(Guid guid)
        {
            _disposableWebSocketClient.CloseWebSocketInstance(guid);
        }

        /// <summary>
        /// The request must be a ChangeOrderRequest, because the cast yields null for other types
        /// and the next line reads Order from it. Amending is done as cancel then resubmit of the
        /// same order object. If the cancel completes and the submit fails, the order is left
        /// cancelled.
        /// </summary>
        public override async Task ChangeOrder(IRequest request)
        {
            var gateioRequest = request as ChangeOrderRequest;
            var order = gateioRequest.Order;
            var instrument = order.Instrument;

            switch (instrument.Type.ToUpper())
            {
                case Constants.SPOT:
                    await CancelSpotOrder(order);
                    // TradingOptions is passed as CommonTradingOptions. Options of another type
                    // arrive at SubmitOrder as null.
                    await SubmitOrder(order, TradingOptions as CommonTradingOptions);
                    break;
                case Constants.FUTURE:
                    await CancelFutureOrder(order);
                    await SubmitOrder(order, TradingOptions as CommonTradingOptions);
                    break;
                default:
                    throw new InvalidOperationException(Constants.Invalid_Instruments_Type + instrument.Type);
            }
        }
        /// <summary>
        /// Local position, order and asset collections are emptied first. Private streams are
        /// closed only when a websocket client exists and keys are present, and market-data
        /// subscriptions are dropped in every case.
        /// </summary>
        public override void Disconnect()
        {
            _positionCollection?.Clear();
            _orderCollection?.Clear();
            _assetCollection?.Clear();

            if (_disposableWebSocketClient != null)
            {
                if (IsPrivate)
                {
                    // A Guid.Empty value means this private stream was never opened, so there is
                    // nothing to close.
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

            UnsubcribeMarketDataWebSockets();
        }

        /// <summary>
        /// Any type other than SPOT falls to the futures branch, unlike GetProviderMarketType,
        /// which throws for unknown types. The interval string combines the series value with the
        /// abbreviation of the series type.
        /// </summary>
        public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate, DateTime endDate)
        {
            if (dataSeriesParams.Instrument.Type.ToUpper() == Constants.SPOT)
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
                if (spotKlineRequest.Limit == 0 || spotKlineRequest.Limit > Constants.Min_candles)
                    spotKlineRequest.Limit = Constants.Min_candles;
                // Test mode is copied onto the request so the historical fetch targets the same
                // environment as the client.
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

        /// <summary>
        /// Returns null when no instrument is set. Non-SPOT types are treated as futures, and the
        /// depth is fixed at 20 levels.
        /// </summary>
        public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            if (dataSeriesParams.Instrument == null)
                return null;

            var depthDataRequest = new DepthDataRequest
            {
                Symbol = dataSeriesParams.Instrument.Symbol
            };

            if (dataSeriesParams.Instrument.Type.ToUpper() == Constants.SPOT)
            {
                depthDataRequest.MarketType = GateIoMarketType.Spot;
            }
            else
            {
                depthDataRequest.MarketType = GateIoMarketType.Futures;
            }
            depthDataRequest.Levels = 20;
            return depthDataRequest;
        }

        /// <summary>
        /// Requests that are not DepthDataRequest are ignored. The futures or spot set of
        /// subscription, callback and order-book dictionaries is chosen from the request's market
        /// type. Example: with callbacks A and B on one symbol, removing A leaves only B and keeps
        /// the socket open. Removing B then finds one callback, so the socket is closed and the
        /// symbol's order book and callback list are dropped.
        /// </summary>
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
                // These three dictionaries are the futures counterparts of the spot ones chosen
                // below, and all three are keyed by symbol.
                runningOrderBooks = ams;
            }
            else
            {
                subscriptions = _depthSpotSubscriptions;
                callbacks = _depthSpotCallbacks;
                runningOrderBooks = amt;
            }

            // An unknown symbol returns here, before the request map and _orderBook are touched.
            if (!callbacks.ContainsKey(depthDataRequest.Symbol))
                return;

            if (!callbacks.TryGetValue(depthDataRequest.Symbol, out var subscribedCallbacks))
                return;

            // Runs before the count check, so the callback's request entry is removed whether or
            // not the socket stays open.
            _orderBookRequestSubscriptions.TryRemove(callback, out _);

            // With more than one callback, only this one is removed and the shared socket stays
            // open. Otherwise this is the last subscriber and the whole symbol is torn down.
            if (subscribedCallbacks.Count > 1)
            {
                subscribedCallbacks.Remove(callback);
            }
            else
            {
                if (subscriptions.ContainsKey(depthDataRequest.Symbol))
                {
                    // The Guid stored for the symbol is the websocket connection to close.
                    // Removing it first means the same symbol cannot be closed twice.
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

            _orderBook = null;
        }
        /// <summary>
        /// Supports only GTC, FOK and IOC, and every other value throws. The postOnly argument does
        /// not affect the result.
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

        /// <summary>
        /// Uses the same dispatch as ChangeOrder but without resubmitting. The type is matched
        /// against Constants.SPOT and Constants.FUTURE, not the category constants. A request that
        /// is not a CancelOrderRequest becomes null at the cast, and the next line reads Order from
        /// it.
        /// </summary>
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
                case Constants.FUTURE:
                    await CancelFutureOrder(order);
                    break;
                default:
                    throw new InvalidOperationException(Constants.Invalid_Instruments_Type + instrument.Type);
            }
        }
    }
}
