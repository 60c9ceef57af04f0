/*
 * Connects the application to an exchange account. REST calls through _apiProcessor load
 * instruments, tickers, candles, open orders and balances, and orders are sent or cancelled with
 * an HMAC-SHA256 signature from Authenticate. Configure sets the keys and the processor that
 * signing and REST calls use. Connect then resets the order, position and asset maps and, when a
 * key is set, opens the user-data socket and loads the account. Each order is tracked in
 * _orderCollection under its Guid, which is sent as the client order id; the socket handlers look
 * the order up by that id. Depth starts from a REST snapshot in a static per-market book that
 * OnDepthData keeps updating from the diff socket.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitStamp.Enums;
using Quasania.Core.DataProviders.BitStamp.Models;
using Quasania.Core.DataProviders.BitStamp.Models.Request;
using Quasania.Core.DataProviders.BitStamp.Models.Response;
using Quasania.Core.DataProviders.BitStamp.WebSockets;
using Quasania.Core.DataProviders.BitStamp.WebSockets.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Core.UI.Windows;
using Quasania.Core.ViewModels.DataSeries;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.BitStamp
{
    public partial class BitStampClient : CommonClient
    {
        public const string BITSTAMP_NAME = "BITSTAMP";

        private const string dls = "PERP";

        /// <summary>
        /// Appended after the timestamp in every string that Authenticate and AuthenticateJson
        /// sign, so changing it changes every signature.
        /// </summary>
        public const string AUTH_VERSION = "v2";

        /// <summary>
        /// The constructor wires these handlers to this client's methods, and the same set is
        /// passed to the user-data socket and to every depth socket. Delegates are immutable, so
        /// each socket keeps the handlers as they were when it was opened; handlers attached
        /// afterwards do not reach it.
        /// </summary>
        private readonly UserDataWebSocketMessages _userDataMessages;

        /// <summary>
        /// Created lazily by Connect, CreateWebSocketClient or SubscribeToDepth, whichever runs
        /// first, and then reused. Every socket this client opens is registered in it and closed
        /// through it by Guid.
        /// </summary>
        private DisposableBitStampWebSocketClient _webSocketClient;

        /// <summary>
        /// Guid.Empty means no user-data socket is open. Disconnect closes the socket only when
        /// this is set, and resets it afterwards.
        /// </summary>
        private Guid _userDataSocketId;
        private double _lastPrice;

        /// <summary>
        /// Maps each depth callback to the request it subscribed with. TryAdd keeps the first
        /// request if the same callback subscribes again, and UnSubscribeFromDepth removes the
        /// entry.
        /// </summary>
        private readonly ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest> _depthRequests =
            new();

        /// <summary>
        /// Held by OnTradeData while it walks a trade callback list and queues each callback on the
        /// dispatcher.
        /// </summary>
        protected object _listLock = new();

        /// <summary>
        /// Handlers are attached before Configure so that any socket opened later receives them.
        /// Without a configuration, no keys or API processor are set here, and signing needs
        /// Configure first because Authenticate keys its HMAC from _secretKey.
        /// </summary>
        public BitStampClient(ClientConfiguration configuration = null)
        {
            _userDataMessages = new UserDataWebSocketMessages();
            _userDataMessages.DepthMessageHandler += OnDepthData;
            _userDataMessages.OrderCreatedMessageHandler += OnOrderCreated;
            _userDataMessages.OrderChangedMessageHandler += OnOrderChanged;
            _userDataMessages.OrderDeletedMessageHandler += OnOrderDeleted;

            if (configuration != null)
            {
                Configure(configuration);
            }

            // A single sub-account. GetFutPositionList adds every loaded asset under the literal
            // key "MainAccount", so the two names must stay equal.
            SubAccounts = new Dictionary<string, SubAccount>
                { { "MainAccount", new SubAccount { Name = "MainAccount" } } };
            QntTypes = new List<QntType> { QntType.Shares };
        }

        public override string[] GetSupportedTypes()
        {
            return new[] { "BITSTAMP" };
        }

        /// <summary>
        /// A delete message marks a tracked order Filled when it reports a traded amount, and
        /// Cancelled otherwise. ClientOrderId is checked for null first because
        /// Dictionary.ContainsKey throws on a null key. Messages for orders not in _orderCollection
        /// raise no event.
        /// </summary>
        private void OnOrderDeleted(BitStampWebSocketResponseWrapper<BitStampOrderMessage> a)
        {
            if (a != null && a.Data != null && a.Data.ClientOrderId != null)
            {
                var orderMessage = a.Data;
                Order order = null;

                if (_orderCollection.ContainsKey(orderMessage.ClientOrderId))
                {
                    order = _orderCollection[orderMessage.ClientOrderId];

                    // AmountTraded is compared as text. "0.5" marks the order Filled, while "0"
                    // leaves it Cancelled, unless an earlier message already marked it Filled.
                    if (orderMessage.AmountTraded != string.Empty && orderMessage.AmountTraded != "0") // means order filled
                    {
                        order.OrderState = OrderState.Filled;
                    }
                    else if (order.OrderState != OrderState.Filled) // cancel otherwise
                    {
                        order.OrderState = OrderState.Cancelled;
                    }
                }

                if (order != null)
                {
                    OrderStatusChanged(this, new OrderStatusChangedResponse { Order = order });
                }
            }
        }

        /// <summary>
        /// Any change message for a tracked order sets it Filled, whatever amounts the message
        /// carries, and raises OrderStatusChanged; unknown ids are ignored.
        /// </summary>
        private void OnOrderChanged(BitStampWebSocketResponseWrapper<BitStampOrderMessage> a)
        {
            if (a != null && a.Data != null)
            {
                var orderMessage = a.Data;
                Order order = null;

                if (_orderCollection.ContainsKey(orderMessage.ClientOrderId))
                {
                    order = _orderCollection[orderMessage.ClientOrderId];
                    order.OrderState = OrderState.Filled;
                }

                if (order != null)
                {
                    OrderStatusChanged(this, new OrderStatusChangedResponse { Order = order });
                }
            }
        }

        /// <summary>
        /// A creation message confirms a tracked order: its quantity is taken from the message
        /// amount, its state becomes Working, and RealId stores the id the exchange assigned. Any
        /// exception while updating is swallowed, and then no event is raised.
        /// </summary>
        private void OnOrderCreated(BitStampWebSocketResponseWrapper<BitStampOrderMessage> a)
        {
            if (a != null && a.Data != null)
            {
                var orderMessage = a.Data;

                try
                {
                    Order order = null;

                    if (_orderCollection.ContainsKey(orderMessage.ClientOrderId))
                    {
                        order = _orderCollection[orderMessage.ClientOrderId];
                    }

                    if (order != null)
                    {
                        var fillPrice = 0.0;
                        var stopPrice = order.StopPrice;

                        if (order.OrderType == OrderType.Market)
                        {
                            if (order.OrderAction == OrderAction.Buy)
                            {
                                order.Quantity = orderMessage.Amount;
                            }
                            else
                            {
                                order.Quantity = orderMessage.Amount;
                            }
                        }
                        else
                        {
                            if (order.OrderAction == OrderAction.Buy)
                            {
                                order.Quantity = orderMessage.Amount;
                            }
                            else
                            {
                                order.Quantity = orderMessage.Amount;
                            }
                        }

                        order.OrderState = OrderState.Working;
                        order.AccountType = AccountType.Futures;
                        order.RealId = orderMessage.Id;

                        if (order.OrderState == OrderState.Filled)
                        {
                            order.OrderFillDate = DateTime.Parse(orderMessage.DateTime);
                            order.FillPrice = fillPrice;
                        }
                        else
                        {
                            // Prices for a working order: Limit takes the message price as its
                            // limit, StopLimit takes it as both limit and stop, and Stop keeps the
                            // stop price read before any change.
                            if (order.OrderType == OrderType.Limit)
                            {
                                order.LimitPrice = orderMessage.Price;
                            }

                            if (order.OrderType == OrderType.StopLimit)
                            {
                                order.LimitPrice = orderMessage.Price;
                                order.StopPrice = orderMessage.Price;
                            }

                            if (order.OrderType == OrderType.Stop)
                            {
                                order.StopPrice = stopPrice;
                            }
                        }

                        OrderStatusChanged(this, new OrderStatusChangedResponse { Order = order });
                    }
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// Applies one diff message to the shared order book of its symbol and passes that book to
        /// every registered callback. The symbol is the fourth part of the channel split on '_':
        /// "diff_order_book_btcusd" gives "btcusd", the same market symbol SubscribeToDepth used as
        /// key. A channel containing "perpetual", in any case, selects the futures maps; any other
        /// channel selects the spot maps.
        /// </summary>
        private void OnDepthData(BitStampWebSocketResponseWrapper<BitStampDepthResponse> a)
        {
            if (a != null)
            {
                var actionList = new List<Action<string, OrderBookResult, int?>>();
                OrderBook orderBookEntity;

                var onMarketData = !a.Channel.ToLower().Contains("perpetual".ToLower())
                    ? mSpotOrderBooks
                    : mFutOrderBooks;

                // The callback list is read with the indexer. A message for a symbol with no
                // registered callbacks therefore throws KeyNotFoundException before the book is
                // touched, and the socket's ExecuteCallback catches it.
                actionList = !a.Channel.ToLower().Contains("perpetual".ToLower())
                    ? _depthSpotCallbacks[a.Channel.Split('_')[3]]
                    : _depthFuturesCallbacks[a.Channel.Split('_')[3]];


                // A missing book is created empty here and is then built only from diff levels.
                if (!onMarketData.ContainsKey(a.Channel.Split('_')[3]))
                {
                    orderBookEntity = new OrderBook();
                    onMarketData.TryAdd(a.Channel.Split('_')[3], orderBookEntity);
                }
                else
                {
                    orderBookEntity = onMarketData[a.Channel.Split('_')[3]];
                }

                var bidsNew = new HashSet<double>();
                var asksNew = new HashSet<double>();

                // Each level is a [price, amount] pair of strings parsed with the invariant
                // culture. double.Parse throws on bad text, and since this runs outside the try
                // below, the exception reaches ExecuteCallback and the rest of the message is
                // dropped.
                var asks = a.Data.Asks.Select(x => (
                            double.Parse(x[0], NumberStyles.Any, CultureInfo.InvariantCulture),
                            double.Parse(x[1], NumberStyles.Any, CultureInfo.InvariantCulture)
                        )
                    );

                var bids = a.Data.Bids.Select(x => (
                            double.Parse(x[0], NumberStyles.Any, CultureInfo.InvariantCulture),
                            double.Parse(x[1], NumberStyles.Any, CultureInfo.InvariantCulture)
                        )
                    );

                // Levels are applied in ascending price order on both sides. OrderBy and the
                // parsing are deferred, so they run inside the foreach loops.
                asks = asks.OrderBy(y => y.Item1);
                bids = bids.OrderBy(y => y.Item1);

                foreach (var item in asks)
                {
                    orderBookEntity.Update(MarketDataType.Ask, item.Item1, item.Item2);
                    asksNew.Add(item.Item1);
                }

                foreach (var item in bids)
                {
                    orderBookEntity.Update(MarketDataType.Bid, item.Item1, item.Item2);
                    bidsNew.Add(item.Item1);
                }

                // The same _depthLock guards the callback lists in SubscribeToDepth, so no
                // subscriber is added while this loop walks the list. Every callback gets the same
                // live OrderBook instance with IsIncrement set. An exception from one callback is
                // swallowed and skips the callbacks after it.
                lock (_depthLock)
                {
                    try
                    {
                        orderBookEntity.TruncateBids();
                        orderBookEntity.TruncateAsks();

                        foreach (var callback in actionList)
                        {
                            callback?.Invoke(a.Channel.Split('_')[3],
                                new OrderBookResult { Snapshot = orderBookEntity, IsIncrement = true }, null);
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Stores the keys used by Authenticate and by the sockets. It then replaces the API
        /// processor with a new one that has a fresh APICacheManager instance and the configured
        /// cache time.
        /// </summary>
        public override void Configure(ClientConfiguration clientConfiguration)
        {
            this._apiKey = clientConfiguration.ApiKey;
            this._secretKey = clientConfiguration.SecretKey;
            ConnectionId = clientConfiguration.ConnectionId;

            this._apiProcessor =
                new BitStampApiProcessor(this._apiKey, this._secretKey, new APICacheManager());
            this._apiProcessor.SetCacheTime(clientConfiguration.CacheTime);

            this._apiProcessor.RequestClient = new RequestClient();
        }

        /// <summary>
        /// Clears the order, position and asset maps on every call. The user-data socket is opened,
        /// and the open orders and balances loaded, only when an API key is set. The socket client
        /// is created once and reused.
        /// </summary>
        public override async Task<bool> Connect(IRequest request)
        {
            try
            {
                _orderCollection = new Dictionary<string, Order>(); // Open orders from broker
                _positionCollection = new Dictionary<string, Position>(); // All positions from broker
                _assetCollection = new Dictionary<string, Core.Market.Asset>(); // Broker Assets
                // ??= keeps an existing socket client, so sockets already open, such as depth
                // subscriptions, survive a repeated Connect.
                _webSocketClient ??= new DisposableBitStampWebSocketClient(this, _secretKey, _apiKey);

                if (!string.IsNullOrEmpty(_apiKey))
                {
                    // The token and user id returned by the signed token request are handed to the
                    // user-data socket. InitAccount then loads open orders and balances into the
                    // maps just reset.
                    var response = await AuthWebsocket();
                    _userDataSocketId = _webSocketClient.ConnectToUserDataWebSocket(this._userDataMessages, false,
                        DateTimeOffset.UtcNow.ToUnixTimeSeconds(), response.Token,
                        response.UserId.ToString());
                    // InitAccount shows and logs its own failures; Connect returns true whether or
                    // not it succeeded.
                    await InitAccount();
                }

                return true;
            }
            catch (Exception e)
            {
                // Exceptions, including a failed token request, are reported through Message and a
                // false result.
                Message = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Keeps only instruments whose Trading field equals "Enabled" and that have a ticker with the
        /// same pair name. The ticker's open price decides the tick size. On any error, the
        /// instruments gathered so far are returned and the error is only written to the console.
        /// </summary>
        public override async Task<IResponse> GetInstruments(IRequest request)
        {
            var instrumentsResponse = new BitStampInstrumentResponse();
            instrumentsResponse.Instruments = new List<BitStampInstrument>();

            try
            {
                var instrumentsList = await GetListOfInstruments(request);
                // Tickers are fetched once for the whole list. The first ticker whose Pair equals
                // the instrument name supplies the open price that CreateInstrument turns into a
                // tick size.
                var tickers = await GetMultipleTickers(request);

                foreach (var instrument in instrumentsList
                             .Where(x => x.Trading == "Enabled").ToList())
                {
                    if (tickers.Any(x => x.Pair == instrument.Name))
                    {
                        instrumentsResponse.Instruments.Add(
                            CreateInstrument(instrument, tickers.First(x => x.Pair == instrument.Name).Open));
                    }
                }

                instrumentsList = null;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }

            return instrumentsResponse;
        }

        /// <summary>
        /// Copies each ticker into the application's ticker model. A market type equal, ignoring
        /// case, to the Spot member's EnumMember value is Spot; anything else counts as Futures.
        /// Unlike GetInstruments, errors are not caught here.
        /// </summary>
        public override async Task<IResponse> GetTickers(IRequest request)
        {
            var response = new BitStampInstrumentTickersResponse();

            response.InstrumentTickers = new List<BitStampInstrumentTicker>();

            var listTickers = await GetMultipleTickers(request);

            foreach (var item in listTickers)
            {
                var instrument = new BitStampInstrumentTicker
                {
                    Symbol = item.Pair,
                    MarketType = item.MarketType.ToLower() ==
                                 EnumHelper.GetEnumMemberAttrValue(BitStampMarketType.Spot).ToLower()
                        ? BitStampMarketType.Spot
                        : BitStampMarketType.Futures,
                    LastPrice = item.Last,
                    Volume = item.Volume
                };

                response.InstrumentTickers.Add(instrument);
            }

            return response;
        }

        /// <summary>
        /// GetInstruments and GetTickers both fetch tickers here under the same request name,
        /// "MultipleTickers".
        /// </summary>
        private async Task<List<BitStampTickerResponseItem>> GetMultipleTickers(IRequest request)
        {
            return await _apiProcessor.ProcessGetRequest<List<BitStampTickerResponseItem>>(
                BitStampEndpoints.Tickers(),
                (int)Endpoints.GetInstruments, "MultipleTickers");
        }

        /// <summary>
        /// Candles of a BitStampCandleStickRequest, oldest first; any other request gives an empty
        /// answer.
        /// </summary>
        public override async Task<IResponse> GetHistoricalData(IRequest request)
        {
            var response = new HistoricalDataResponse { IsSucceed = true };

            if (request is BitStampCandleStickRequest candleStickRequest)
            {
                var candles = await GetCandleSticks(candleStickRequest);
                // A null response, or one without Data or OHLC, gives an empty candle list, and
                // IsSucceed stays true.
                response.Candles = (candles?.Data?.OHLC ?? new List<BitStampCandleStickResponseItem>())
                    .OrderBy(x => x.Time).Cast<IHistoricalCandle>().ToList();
            }

            return response;
        }

        private async Task<BitStampCandleStickResponseWrapper> GetCandleSticks(
            BitStampCandleStickRequest request)
        {
            return await _apiProcessor.ProcessGetRequest<BitStampCandleStickResponseWrapper>(
                BitStampEndpoints.CandleSticks(request),
                (int)Endpoints.GetInstruments, "GetCandles");
        }

        /// <summary>
        /// The local function captures the caller's callback list by reference, so OnTradeData
        /// walks the list as it stands when each call arrives.
        /// </summary>
        protected override Guid ConnectToTradesWebSocket(Quasania.Model.Model.Instrument instrument,
            List<Action<string, IEnumerable<ICandle>>> liveCallbackList)
        {
            return _webSocketClient.ConnectToTradesWebSocket(
                new WebSocketMessageHandler<BitStampWebSocketResponseWrapper<TradesResponseItem>>(
                    Callback),
                GetMarketSymbol(instrument.ProviderData),
                IsTestMode);

            void Callback(BitStampWebSocketResponseWrapper<TradesResponseItem> a)

            {
                this.OnTradeData(a, liveCallbackList, instrument.Symbol);
            }
        }

        /// <summary>
        /// Each trade becomes a one-candle list whose open, high, low and close all equal the trade
        /// price and whose volume is the traded amount. For example, a trade at 60000 for 0.01
        /// gives O=H=L=C=60000 and V=0.01. The Unix-seconds timestamp is converted to local time.
        /// </summary>
        private void OnTradeData(BitStampWebSocketResponseWrapper<TradesResponseItem> a,
            List<Action<string, IEnumerable<ICandle>>> callbacks, string symbol)
        {
            var candles = new List<Candle>();
            var candle = new Candle(DateTimeOffset.FromUnixTimeSeconds(a.Data.Timestamp).LocalDateTime,
                a.Data.Price, a.Data.Price, a.Data.Price, a.Data.Price, a.Data.Amount, true, false,
                true);

            candles.Add(candle);

            // _lastPrice is shared by all symbols, so it holds the price of whichever trade
            // arrived last; SendBuyMarketOrderToBroker reads the symbol's own last price.
            _lastPrice = candles.LastOrDefault() != null ? candles.Last().C : _lastPrice;

            // Keyed by the instrument's Symbol, which is the key SendBuyMarketOrderToBroker reads
            // to turn a share quantity into a quote amount.
            _spotLastPrices.AddOrUpdate(symbol, a.Data.Price, (id, lastPrice) => a.Data.Price);

            lock (_listLock)
            {
                foreach (var item in callbacks)
                {
                    // BeginInvoke posts each callback to the WPF dispatcher and returns at once,
                    // so callbacks run later on the UI thread and the lock only covers queuing
                    // them. Application.Current must exist.
                    Application.Current.Dispatcher.BeginInvoke(() => item.Invoke(symbol, candles.ToArray()));
                }
            }
        }

        /// <summary>
        /// Returns Spot for every input.
        /// </summary>
        protected override object GetProviderMarketType(string marketType)
        {
            return BitStampMarketType.Spot;
        }

        protected override void CreateWebSocketClient()
        {
            if (_webSocketClient == null)
            {
                _webSocketClient = new DisposableBitStampWebSocketClient(this, _secretKey, _apiKey);
            }
        }

        /// <summary>
        /// Ids that the socket client does not hold are ignored there.
        /// </summary>
        protected override void CloseWebSocketInstance(Guid guid)
        {
            _webSocketClient.CloseWebSocketInstance(guid);
        }

        /// <summary>
        /// The replacement cancels the original and submits a clone under a new Guid. Add throws
        /// if that Guid is already tracked. The original stays in _orderCollection.
        /// </summary>
        public override async Task ChangeOrder(IRequest request)
        {
            if (request is ChangeOrderRequest orderRequest)
            {
                // The clone is taken before the cancel so that the replacement keeps every field
                // of the original. The original's Guid is the id that gets cancelled.
                var order = (Order)orderRequest.Order.Clone();

                await SendOrderCancelToBroker(orderRequest.Order);

                // The replacement gets a fresh Guid from GetOrderId, and that Guid becomes its
                // client order id on the exchange.
                order.Guid = GetOrderId();
                _orderCollection.Add(order.Guid, order);
                await SendOrderToBroker(order);
            }
        }

        /// <summary>
        /// Market data sockets are closed through the base class first. The user-data socket is
        /// closed only if Connect opened one.
        /// </summary>
        public override void Disconnect()
        {
            UnsubcribeMarketDataWebSockets();

            if (_userDataSocketId != Guid.Empty)
            {
                _webSocketClient.CloseWebSocketInstance(_userDataSocketId);
                _userDataSocketId = Guid.Empty;
            }
        }

        /// <summary>
        /// The limit is fixed at 1000, so the clamp below only matters if that value changes.
        /// </summary>
        public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate,
            DateTime endDate)
        {
            var myParams = dataSeriesParams;

            var bitStampRequest = new BitStampCandleStickRequest
            {
                Symbol = dataSeriesParams.Instrument.Symbol,
                StartTime = startDate,
                EndTime = endDate,
                Category = dataSeriesParams.SelectedType,
                Granularity = ConvertDataSeriesToInterval(dataSeriesParams.DataSeriesValue,
                    EnumHelper.ToAbbr(dataSeriesParams.DataSeriesType)),
                Limit = 1000,
                MarketSymbol =
                    GetMarketSymbol(myParams.Instrument.ProviderData)
            };

            if (bitStampRequest.Limit == 0 || bitStampRequest.Limit > 1000)
            {
                bitStampRequest.Limit = 1000;
            }

            bitStampRequest.IsTestMode = IsTestMode;
            return bitStampRequest;
        }

        /// <summary>
        /// ProviderData holds an instrument serialized as XML. It is deserialized on every call,
        /// and only its exchange market symbol is used. Invalid XML throws from Deserialize, and a
        /// null ProviderData throws from StringReader.
        /// </summary>
        private string GetMarketSymbol(string providerData)
        {
            XmlSerializer yamlSerializer = new XmlSerializer(typeof(BitStampInstrument));

            using (XmlReader reader = XmlReader.Create(new StringReader(providerData)))
            {
                var instrument = yamlSerializer.Deserialize(reader) as BitStampInstrument;
                return instrument.ExchangeMarketSymbol;
            }
        }

        /// <summary>
        /// Depth subscriptions are keyed by the exchange market symbol, the same text that
        /// OnDepthData reads from the channel name. A series without an instrument gets no request.
        /// </summary>
        public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            var myParams = dataSeriesParams;

            var instrument = dataSeriesParams.Instrument;

            if (instrument == null)
            {
                return null;
            }

            var request = new DepthRequest
            {
                Symbol = GetMarketSymbol(myParams.Instrument.ProviderData)
            };

            return request;
        }

        /// <summary>
        /// Fetches a REST snapshot, registers the callback and fills the shared book from the
        /// snapshot. It then notifies every callback of the symbol with IsNewBook and opens a diff
        /// socket the first time the symbol is subscribed. Being async void, it returns to the
        /// caller at the first await, and the caller cannot observe its exceptions. If the snapshot
        /// request returns null, the callback is not registered and no socket opens, though the
        /// callback stays in _depthRequests.
        /// </summary>
        public override async void SubscribeToDepth(IRequest request,
            Action<string, OrderBookResult, int?> callback)
        {
            if (request is DepthRequest depthRequest)
            {
                if (_webSocketClient == null)
                {
                    _webSocketClient = new DisposableBitStampWebSocketClient(this, _secretKey, _apiKey);
                }

                _depthRequests.TryAdd(callback, request);

                ConcurrentDictionary<string, Guid> onDepthSubscriptions;
                ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> onDepthCallbacks;
                ConcurrentDictionary<string, OrderBook> onMarketOrderBook;

                // Futures requests use the futures maps; every other market type uses the spot
                // maps.
                if (depthRequest.MarketType == BitStampMarketType.Futures)
                {
                    onDepthSubscriptions = _depthFuturesSubscriptions;
                    onDepthCallbacks = _depthFuturesCallbacks;
                    onMarketOrderBook = mFutOrderBooks;
                }
                else
                {
                    onDepthSubscriptions = _depthSpotSubscriptions;
                    onDepthCallbacks = _depthSpotCallbacks;
                    onMarketOrderBook = mSpotOrderBooks;
                }

                // Creates the shared lock once. CompareExchange leaves an existing lock in place,
                // so concurrent subscriptions all use the same object.
                Interlocked.CompareExchange(ref _depthLock, new object(), null);
                var depth = await GetDepth(depthRequest.Symbol);

                if (depth != null)
                {
                    // Whether the symbol is new is judged by its open socket: the first subscriber
                    // creates the callback list, and later ones are added to it.
                    if (!onDepthSubscriptions.ContainsKey(depthRequest.Symbol))
                    {
                        var list = new List<Action<string, OrderBookResult, int?>> { callback };
                        lock (_depthLock)
                        {
                            onDepthCallbacks.TryAdd(depthRequest.Symbol, list);
                        }
                    }
                    else
                    {
                        if (onDepthCallbacks.TryGetValue(depthRequest.Symbol,
                                out List<Action<string, OrderBookResult, int?>> actionList))
                        {
                            lock (_depthLock)
                            {
                                // A later subscriber first receives the book as it stands, with
                                // Limit 30 and IsNewBook, and is then added. A callback already in
                                // the list is neither repeated nor notified here.
                                if (!actionList.Contains(callback))
                                {
                                    if (onMarketOrderBook.TryGetValue(depthRequest.Symbol,
                                            out var existingOrderBook))
                                    {
                                        callback(depthRequest.Symbol,
                                            new OrderBookResult
                                                { Snapshot = existingOrderBook, Limit = 30, IsNewBook = true },
                                            null);
                                    }

                                    actionList.Add(callback);
                                }
                            }
                        }
                    }


                    var onMarketData = depthRequest.MarketType == BitStampMarketType.Spot
                        ? mSpotOrderBooks
                        : mFutOrderBooks;
                    onMarketOrderBook = onMarketData;

                    // Read with the indexer, so the callback list registered above must exist for
                    // the symbol, or KeyNotFoundException is thrown.
                    var actions = depthRequest.MarketType == BitStampMarketType.Spot
                        ? _depthSpotCallbacks[depthRequest.Symbol]
                        : _depthFuturesCallbacks[depthRequest.Symbol];

                    OrderBook orderBook;
                    // A new book keeps 50 levels. An existing book, shared with current
                    // subscribers, receives the fresh snapshot's levels on top of its current
                    // ones.
                    if (!onMarketOrderBook.ContainsKey(depthRequest.Symbol))
                    {
                        orderBook = new OrderBook { Levels = 50 };
                        onMarketOrderBook.TryAdd(depthRequest.Symbol, orderBook);
                    }
                    else
                    {
                        orderBook = onMarketOrderBook[depthRequest.Symbol];
                    }

                    // Snapshot levels are [price, amount] strings. An empty or unparseable field
                    // is left as 0, so such a level is inserted at price 0 or with amount 0.
                    foreach (var item in depth.Asks)
                    {
                        var price = 0.0d;
                        var amount = 0.0d;

                        if (!string.IsNullOrEmpty(item[0]))
                        {
                            Double.TryParse(item[0], NumberStyles.Any, CultureInfo.InvariantCulture,
                                out price);
                        }

                        if (!string.IsNullOrEmpty(item[1]))
                        {
                            Double.TryParse(item[1], NumberStyles.Any, CultureInfo.InvariantCulture,
                                out amount);
                        }

                        orderBook.Insert(MarketDataType.Ask, price, amount);
                    }

                    foreach (var item in depth.Bids)
                    {
                        var price = 0.0;
                        var amount = 0.0;

                        if (!string.IsNullOrEmpty(item[0]))
                        {
                            Double.TryParse(item[0], NumberStyles.Any, CultureInfo.InvariantCulture,
                                out price);
                        }

                        if (!string.IsNullOrEmpty(item[1]))
                        {
                            Double.TryParse(item[1], NumberStyles.Any, CultureInfo.InvariantCulture,
                                out amount);
                        }

                        orderBook.Insert(MarketDataType.Bid, price, amount);
                    }


                    // Every callback of the symbol, old and new, gets the book with IsNewBook set.
                    // A throwing callback is swallowed and skips the callbacks after it.
                    lock (_depthLock)
                    {
                        try
                        {
                            foreach (var item in actions)
                            {
                                item?.Invoke(depthRequest.Symbol,
                                    new OrderBookResult()
                                    {
                                        Snapshot = orderBook,
                                        IsNewBook = true
                                    },
                                    null);
                            }
                        }
                        catch (Exception e)
                        {
                        }
                    }


                    // Only the first subscription opens the diff socket. Its Guid is kept so that
                    // the last UnSubscribeFromDepth can close it.
                    if (!onDepthSubscriptions.ContainsKey(depthRequest.Symbol))
                    {
                        var id = _webSocketClient.ConnectToDepthWebSocket(this._userDataMessages, depthRequest.Symbol,
                            IsTestMode);
                        onDepthSubscriptions.TryAdd(depthRequest.Symbol, id);
                    }
                }
            }
        }

        /// <summary>
        /// Removes one callback; the last callback of a symbol also closes its diff socket and
        /// drops its book and callback list. For example, with two charts on "btcusd", the first
        /// unsubscribe only removes its callback, and the second closes the socket and deletes the
        /// shared book.
        /// </summary>
        public override void UnSubscribeFromDepth(IRequest request,
            Action<string, OrderBookResult, int?> callback)
        {
            if (request is DepthRequest depthRequest)
            {
                ConcurrentDictionary<string, Guid> onDepthSubscriptions;
                ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> onDepthCallbacks;
                ConcurrentDictionary<string, OrderBook> onMarketOrderBook;

                if (depthRequest.MarketType == BitStampMarketType.Futures)
                {
                    onDepthSubscriptions = _depthFuturesSubscriptions;
                    onDepthCallbacks = _depthFuturesCallbacks;
                    onMarketOrderBook = mFutOrderBooks;
                }
                else
                {
                    onDepthSubscriptions = _depthSpotSubscriptions;
                    onDepthCallbacks = _depthSpotCallbacks;
                    onMarketOrderBook = mSpotOrderBooks;
                }

                // A symbol with no callback list has nothing to remove, and the call does nothing.
                if (onDepthCallbacks.ContainsKey(depthRequest.Symbol))
                {
                    if (onDepthCallbacks.TryGetValue(depthRequest.Symbol,
                            out List<Action<string, OrderBookResult, int?>> actionList))
                    {
                        // The request entry is dropped for this callback even when the symbol
                        // keeps other subscribers.
                        _depthRequests.TryRemove(callback, out _);

                        if (actionList.Count > 1)
                        {
                            actionList.Remove(callback);
                            return;
                        }

                        // With the last callback gone, the diff socket is closed by its stored
                        // Guid, and then the book and the callback list are removed. A later
                        // subscription therefore starts from a fresh snapshot and a new socket.
                        if (onDepthSubscriptions.ContainsKey(depthRequest.Symbol))
                        {
                            onDepthSubscriptions.TryRemove(depthRequest.Symbol, out var guid);
                            _webSocketClient.CloseWebSocketInstance(guid);
                        }

                        if (onMarketOrderBook.ContainsKey(depthRequest.Symbol))
                        {
                            onMarketOrderBook.TryRemove(depthRequest.Symbol, out var removedOrderBook);
                        }

                        if (onDepthCallbacks.TryRemove(depthRequest.Symbol,
                                out List<Action<string, OrderBookResult, int?>> removedCallbackList))
                        {
                            removedCallbackList.Remove(callback);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every order is tracked and sent. Add throws on a duplicate Guid.
        /// </summary>
        public override async Task SubmitOrder(IRequest request)
        {
            if (request is SubmitOrderRequest orderRequest)
            {
                _orderCollection.Add(orderRequest.Order.Guid, orderRequest.Order);

                // Trading options are passed only here. SendOrderToBroker forwards them to the
                // limit senders, which read time in force and post-only from them.
                await SendOrderToBroker(orderRequest.Order, orderRequest.TradingOptions);
            }
        }

        /// <summary>
        /// Chooses the sender by action and type. Market goes to an instant order, Limit and
        /// StopLimit go to a limit order, and any other type, such as Stop, goes to a stop market
        /// order. Sell and SellShort both use the sell senders; any other action sends nothing.
        /// </summary>
        private async Task SendOrderToBroker(Order order, ITradingOptions tradingOptions = null)
        {
            if (order.OrderAction == OrderAction.Buy)
            {
                if (order.OrderType == OrderType.Market)
                {
                    await SendBuyMarketOrderToBroker(order);
                }
                else if (order.OrderType == OrderType.Limit || order.OrderType == OrderType.StopLimit)
                {
                    await SendBuyLimitOrderToBroker(order, tradingOptions);
                }
                else
                {
                    await SendBuyStopMarketOrderToBroker(order);
                }
            }

            if (order.OrderAction == OrderAction.SellShort || order.OrderAction == OrderAction.Sell)
            {
                if (order.OrderType == OrderType.Market)
                {
                    await SendSellMarketOrderToBroker(order);
                }
                else if (order.OrderType == OrderType.Limit || order.OrderType == OrderType.StopLimit)
                {
                    await SendSellLimitOrderToBroker(order, tradingOptions);
                }
                else
                {
                    await SendSellStopMarketOrderToBroker(order);
                }
            }
        }

        /// <summary>
        /// The amount is in quote currency. Share quantities are converted with the last trade
        /// price of the order's symbol, e.g. 0.5 × 60000 = 30000. If no trade of that symbol has
        /// arrived yet, the price is 0 and the amount sent is 0.
        /// </summary>
        private async Task<BitStampOpenOrdersResponseItem> SendBuyMarketOrderToBroker(Order o)
        {
            var orderRequest = new BitStampInstantOrderRequest
            {
                Amount = Convert.ToDouble(Convert.ToDecimal(o.QntType == QntType.Shares
                    ? o.Quantity * _spotLastPrices.GetValueOrDefault(o.Instrument.Symbol)
                    : o.QuoteQuantity)),
                ClientOrderId = o.Guid,
            };


            // A new nonce and a millisecond timestamp go both into the signature and into the
            // request, so they must be the same values passed to ProcessPostRequest below.
            var guid = Guid.NewGuid();
            var now = DateTimeOffset.UtcNow;
            var time = now.ToUnixTimeMilliseconds();

            var endpoint =
                BitStampEndpoints.BuyInstantOrder(GetMarketSymbol(o.Instrument.ProviderData));

            // The same dictionary is signed by Authenticate and sent as the form body, so both see
            // its entries in the same enumeration order.
            var listOfParameters = ToDictionary(orderRequest);

            var message =
                Authenticate(endpoint.HttpMethod, endpoint.Uri.AbsolutePath,
                    endpoint.Uri.Query, guid.ToString(), time, "application/x-www-form-urlencoded",
                    listOfParameters);


            return await _apiProcessor.ProcessPostRequest<BitStampOpenOrdersResponseItem>(endpoint,
                (int)Endpoints.GetInstruments,
                new FormUrlEncodedContent(listOfParameters),
                message, guid.ToString(), time.ToString());
        }

        /// <summary>
        /// Sends a stop order with a market sub type to the buy market endpoint. The stop price
        /// serves as both activation price and stop price, and the amount is the share quantity
        /// rounded to five decimals; for example, 0.1234567 becomes 0.12346.
        /// </summary>
        private async Task<BitStampOpenOrdersResponseItem> SendBuyStopMarketOrderToBroker(Order o)
        {
            var orderRequest = new BitStampMarketOrderRequest
            {
                Amount = Convert.ToDouble(Convert.ToDecimal(Math.Round(o.Quantity, 5))),
                ClientOrderId = o.Guid,
                ActivationPrice = o.StopPrice,
                StopPrice = o.StopPrice,
                SubType = BitStampOrderSubType.Market
            };

            var guid = Guid.NewGuid();
            var now = DateTimeOffset.UtcNow;
            var time = now.ToUnixTimeMilliseconds();

            var endpoint =
                BitStampEndpoints.BuyMarketOrder(GetMarketSymbol(o.Instrument.ProviderData));

            var listOfParameters = ToDictionary(orderRequest);

            var message =
                Authenticate(endpoint.HttpMethod, endpoint.Uri.AbsolutePath,
                    endpoint.Uri.Query, guid.ToString(), time, "application/x-www-form-urlencoded",
                    listOfParameters);


            return await _apiProcessor.ProcessPostRequest<BitStampOpenOrdersResponseItem>(endpoint,
                (int)Endpoints.GetInstruments,
                new FormUrlEncodedContent(listOfParameters),
                message, guid.ToString(), time.ToString());
        }

        /// <summary>
        /// The buy side of SendSellLimitOrderToBroker, to the buy limit endpoint; the form is signed
        /// with the Content-Type that the processor sends for it.
        /// </summary>
        private async Task<BitStampOpenOrdersResponseItem> SendBuyLimitOrderToBroker(Order o,
            ITradingOptions tradingData = null)
        {
            var futTradingOptions = tradingData as CommonTradingOptions;

            if (o.QntType == QntType.Shares)
            {
                // For example, 0.5 shares at an order price of 60000 write a QuoteQuantity of
                // 30000.
                o.QuoteQuantity = o.Quantity * GetOrderPrice(o);
            }

            // Share quantities go out rounded to five decimals; other quantity types go out as the
            // value GetQuoteValue returns for the instrument type.
            var orderRequest = new BitStampLimitOrderRequest
            {
                Amount = Convert.ToDouble(Convert.ToDecimal(o.QntType == QntType.Shares
                    ? Math.Round(o.Quantity, 5)
                    : GetQuoteValue(o, o.Instrument.Type))),
                ClientOrderId = o.Guid,
                Price = o.LimitPrice,
                ActivationPrice = o.StopPrice,
                StopPrice = o.StopPrice,
                IocOrder = futTradingOptions?.TimeInForce == TimeInForce.ImmediateOrCancel,
                FokOrder = futTradingOptions?.TimeInForce == TimeInForce.FillOrKill,
                MokOrder = futTradingOptions?.PostOnly == true
            };

            var guid = Guid.NewGuid();
            var time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var endpoint = BitStampEndpoints.BuyLimitOrder(GetMarketSymbol(o.Instrument.ProviderData));
            var listOfParameters = ToDictionary(orderRequest);

            var message = Authenticate(endpoint.HttpMethod, endpoint.Uri.AbsolutePath, endpoint.Uri.Query,
                guid.ToString(), time, "application/x-www-form-urlencoded", listOfParameters);

            return await _apiProcessor.ProcessPostRequest<BitStampOpenOrdersResponseItem>(endpoint,
                (int)Endpoints.GetInstruments,
                new FormUrlEncodedContent(listOfParameters),
                message, guid.ToString(), time.ToString());
        }

        /// <summary>
        /// When quantity is in shares, QuoteQuantity is written back onto the order as quantity ×
        /// price. Without trading options (a changed order) no time-in-force or post-only flag is
        /// set.
        /// </summary>
        private async Task<BitStampOpenOrdersResponseItem> SendSellLimitOrderToBroker(Order o,
            ITradingOptions tradingData = null)
        {
            var futTradingOptions = tradingData as CommonTradingOptions;

            if (o.QntType == QntType.Shares)
            {
                o.QuoteQuantity = o.Quantity * GetOrderPrice(o);
            }

            var orderRequest = new BitStampLimitOrderRequest
            {
                Amount = Convert.ToDouble(Convert.ToDecimal(o.QntType == QntType.Shares
                    ? Math.Round(o.Quantity, 5)
                    : GetQuoteValue(o, o.Instrument.Type))),
                ClientOrderId = o.Guid,
                Price = o.LimitPrice,
                ActivationPrice = o.StopPrice,
                StopPrice = o.StopPrice,
                IocOrder = futTradingOptions?.TimeInForce == TimeInForce.ImmediateOrCancel,
                FokOrder = futTradingOptions?.TimeInForce == TimeInForce.FillOrKill,
                MokOrder = futTradingOptions?.PostOnly == true
            };

            var guid = Guid.NewGuid();
            var now = DateTimeOffset.UtcNow;
            var time = now.ToUnixTimeMilliseconds();

            var endpoint =
                BitStampEndpoints.SellLimitOrder(GetMarketSymbol(o.Instrument.ProviderData));

            var listOfParameters = ToDictionary(orderRequest);

            var message =
                Authenticate(endpoint.HttpMethod, endpoint.Uri.AbsolutePath,
                    endpoint.Uri.Query, guid.ToString(), time, "application/x-www-form-urlencoded",
                    listOfParameters);


            return await _apiProcessor.ProcessPostRequest<BitStampOpenOrdersResponseItem>(endpoint,
                (int)Endpoints.GetInstruments,
                new FormUrlEncodedContent(listOfParameters),
                message, guid.ToString(), time.ToString());
        }

        /// <summary>
        /// The stop price fills the activation, stop and price fields, and the share quantity is
        /// rounded to five decimals.
        /// </summary>
        private async Task<BitStampOpenOrdersResponseItem> SendSellStopMarketOrderToBroker(Order o)
        {
            var orderRequest = new BitStampMarketOrderRequest
            {
                Amount = Convert.ToDouble(Convert.ToDecimal(Math.Round(o.Quantity, 5))),
                ClientOrderId = o.Guid,
                ActivationPrice = o.StopPrice,
                StopPrice = o.StopPrice,
                Price = o.StopPrice
            };

            var guid = Guid.NewGuid();
            var now = DateTimeOffset.UtcNow;
            var time = now.ToUnixTimeMilliseconds();

            var endpoint =
                BitStampEndpoints.SellMarketOrder(GetMarketSymbol(o.Instrument.ProviderData));

            var listOfParameters = ToDictionary(orderRequest);

            var message =
                Authenticate(endpoint.HttpMethod, endpoint.Uri.AbsolutePath,
                    endpoint.Uri.Query, guid.ToString(), time, "application/x-www-form-urlencoded",
                    listOfParameters);


            return await _apiProcessor.ProcessPostRequest<BitStampOpenOrdersResponseItem>(endpoint,
                (int)Endpoints.GetInstruments,
                new FormUrlEncodedContent(listOfParameters),
                message, guid.ToString(), time.ToString());
        }

        /// <summary>
        /// Share quantities are sent as they are, with no price conversion: selling 0.5 sends an
        /// amount of 0.5, whereas the buy side would send 0.5 times the last price.
        /// </summary>
        private async Task<BitStampOpenOrdersResponseItem> SendSellMarketOrderToBroker(Order o)
        {
            var orderRequest = new BitStampInstantOrderRequest
            {
                Amount = Convert.ToDouble(Convert.ToDecimal(o.QntType == QntType.Shares
                    ? o.Quantity
                    : GetQuoteValue(o, o.Instrument.Type))),
                ClientOrderId = o.Guid,
            };


            var guid = Guid.NewGuid();
            var now = DateTimeOffset.UtcNow;
            var time = now.ToUnixTimeMilliseconds();

            var endpoint =
                BitStampEndpoints.SellInstantOrder(GetMarketSymbol(o.Instrument.ProviderData));

            var listOfParameters = ToDictionary(orderRequest);

            var message =
                Authenticate(endpoint.HttpMethod, endpoint.Uri.AbsolutePath,
                    endpoint.Uri.Query, guid.ToString(), time, "application/x-www-form-urlencoded",
                    listOfParameters);


            return await _apiProcessor.ProcessPostRequest<BitStampOpenOrdersResponseItem>(endpoint,
                (int)Endpoints.GetInstruments,
                new FormUrlEncodedContent(listOfParameters),
                message, guid.ToString(), time.ToString());
        }


        /// <summary>
        /// Only the cancel request is sent. This method changes neither the order's state nor
        /// _orderCollection; OnOrderDeleted is where a delete message sets the state.
        /// </summary>
        public override async Task CancelOrder(IRequest request)
        {
            if (request is CancelOrderRequest cancelRequest)
            {
                await SendOrderCancelToBroker(cancelRequest.Order);
            }
        }

        /// <summary>
        /// The exchange is given only the client order id, so the order's Guid is the only field
        /// used; the response is read but discarded.
        /// </summary>
        private async Task SendOrderCancelToBroker(Order o)
        {
            var orderRequest = new BitStampCancelOrderRequest
            {
                ClientOrderId = o.Guid
            };

            var guid = Guid.NewGuid();
            var now = DateTimeOffset.UtcNow;
            var time = now.ToUnixTimeMilliseconds();

            var endpoint = BitStampEndpoints.CancelOrder();

            var listOfParameters = ToDictionary(orderRequest);

            var message =
                Authenticate(endpoint.HttpMethod, endpoint.Uri.AbsolutePath,
                    endpoint.Uri.Query, guid.ToString(), time, "application/x-www-form-urlencoded",
                    listOfParameters);


            await _apiProcessor.ProcessPostRequest<BitStampCancelOrderResponse>(endpoint,
                (int)Endpoints.GetInstruments,
                new FormUrlEncodedContent(listOfParameters),
                message, guid.ToString(), time.ToString());
        }

        /// <summary>
        /// Open orders are loaded before balances. Any exception, a BitStampException or another,
        /// shows the same invalid-key message box and returns false; only the log line differs,
        /// carrying the error text in the second case.
        /// </summary>
        public override async Task<bool> InitAccount()
        {
            try
            {
                await GetOpenOrders();
                await GetFutPositionList();

                return true;
            }
            catch (BitStampException)
            {
                MessageBoxWindow.Show("Invalid Api Key or Secret.", "");
                LogController.Print("Invalid Api Key or Secret.", true);

                return false;
            }
            catch (Exception e)
            {
                MessageBoxWindow.Show("Invalid Api Key or Secret.", "");
                LogController.Print("Following error has occurred.." + e.Message, true);
                return false;
            }
        }

        /// <summary>
        /// The token request is signed with no content type and no body, and posted with null
        /// content. Connect passes the token and user id it returns to the user-data socket.
        /// </summary>
        private async Task<BitStampWebSocketTokenResponse> AuthWebsocket()
        {
            var guid = Guid.NewGuid();
            var now = DateTimeOffset.UtcNow;
            var time = now.ToUnixTimeMilliseconds();

            var endpoint = BitStampEndpoints.WebSocketToken();

            var message = Authenticate(endpoint.HttpMethod, endpoint.Uri.AbsolutePath,
                endpoint.Uri.Query, guid.ToString(), time);

            return await _apiProcessor.ProcessPostRequest<BitStampWebSocketTokenResponse>(
                endpoint, (int)Endpoints.GetInstruments, null, message, guid.ToString(),
                time.ToString());
        }

        /// <summary>
        /// Clears every sub-account, then loads balances. With a non-empty list, AccountChanged
        /// fires with zero realized and unrealized values. Assets are added only if some balance is
        /// positive, and then every currency that is not also a sub-account name is added under
        /// "MainAccount"; for example, balances of BTC 0.5 and USD 0 add both assets.
        /// </summary>
        private async Task GetFutPositionList()
        {
            // The sub-accounts are cleared before the balances request, so if that request throws
            // they stay empty and the exception reaches InitAccount.
            foreach (var subAccount in SubAccounts)
            {
                subAccount.Value.Clear();
            }

            var response = await GetAccountBalances();

            if (response != null && response.Count > 0)
            {
                var unRealized = 0.0;
                var realized = 0.0;
                AccountChanged?.Invoke(this,
                    new AccountChangedResponse { Unrealized = unRealized, Realized = realized });

                if (response.Any(x => x.Available > 0))
                {
                    foreach (var position in response)
                    {
                        if (!SubAccounts.ContainsKey(position.Currency))
                        {
                            var asset = new Core.Market.Asset
                            {
                                AssetName = position.Currency,
                                Balance = position.Available,
                                SubAccount = "MainAccount"
                            };

                            SubAccounts["MainAccount"].AddAsset(asset);
                            // AssetChanged fires once for each asset added.
                            AssetChanged?.Invoke(this, new AssetChangedResponse { Asset = asset });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads open orders from the exchange into _orderCollection, looked up under the "Cash"
        /// type that the instrument manager stores.
        /// </summary>
        private async Task GetOpenOrders()
        {
            var orderList = await GetOpenOrdersList();

            if (orderList != null && orderList.Any())
            {
                foreach (var order in orderList)
                {
                    await SendOrderToBroker(order, "Cash");
                }
            }
        }

        /// <summary>
        /// Turns one open order from the exchange into a tracked Working order and raises
        /// OrderStatusChanged. Orders without a client order id are skipped, as are orders whose
        /// instrument can be neither found nor created. The client order id becomes both Guid and
        /// Sid, and OrderInitDate is the load time.
        /// </summary>
        private async Task SendOrderToBroker(BitStampOpenOrdersResponseItem openOrder, string instrumentType)
        {
            var status = new Order();

            status.OrderState = OrderState.Working;
            status.OrderAction = ConvertBitStampOrderTypeToDefaultOrderCondition(openOrder.Type);
            status.Guid = openOrder.ClientOrderId;

            if (!string.IsNullOrEmpty(status.Guid))
            {
                // The pair comes as the market's name ("BTC/USD"); instruments are stored under its
                // market symbol ("btcusd").
                var symbol = openOrder.CurrencyPair.Replace("/", "").ToLowerInvariant();
                status.Instrument =
                    await GetNativeInstrument(symbol, instrumentType);

                if (status.Instrument == null)
                {
                    // If the lookup fails, the instrument is created from the market symbol with
                    // the type upper-cased, for example "CASH".
                    status.Instrument = await TryCreateInstrument(
                        symbol, instrumentType.ToUpper());

                    if (status.Instrument == null)
                    {
                        LogController.Print("Unable to retrieve or Create instrument. Symbol " + openOrder.CurrencyPair + " doesn't exist.", true);
                        return;
                    }
                }

                status.Sid = openOrder.ClientOrderId;
                status.OrderInitDate = DateTime.Now;
                status.Quantity = openOrder.Amount;
                // Open orders loaded at start are marked Futures, as OnOrderCreated does for new
                // ones.
                status.AccountType = AccountType.Futures;
                status.LimitPrice = openOrder.Price;

                // Add throws on an id that is already tracked. The exception reaches InitAccount's
                // catch and stops the loading of the remaining orders.
                _orderCollection.Add(status.Sid, status);

                OrderStatusChanged(this, new OrderStatusChangedResponse { Order = status });
            }
        }

        private OrderAction ConvertBitStampOrderTypeToDefaultOrderCondition(BitStampOrderType orderType)
        {
            // Any other order type throws, which InitAccount catches and reports with its
            // invalid-key message.
            return orderType switch
            {
                BitStampOrderType.Buy => OrderAction.Buy,
                BitStampOrderType.Sell => OrderAction.Sell,
                _ => throw new ArgumentOutOfRangeException($"{orderType} not handled.")
            };
        }


        /// <summary>
        /// A signed POST with no body, read as a list of open orders.
        /// </summary>
        private async Task<List<BitStampOpenOrdersResponseItem>> GetOpenOrdersList()
        {
            var guid = Guid.NewGuid();
            var now = DateTimeOffset.UtcNow;
            var time = now.ToUnixTimeMilliseconds();

            var endpoint = BitStampEndpoints.OpenOrders();

            var message = Authenticate(endpoint.HttpMethod, endpoint.Uri.AbsolutePath,
                endpoint.Uri.Query, guid.ToString(), time);

            return await _apiProcessor.ProcessPostRequest<List<BitStampOpenOrdersResponseItem>>(
                endpoint, (int)Endpoints.GetInstruments, null, message, guid.ToString(),
                time.ToString());
        }

        private async Task<BitStampOpenOrderResponse> GetOpenOrder(string orderId)
        {
            // The body string is serialized once and both signed and sent, which keeps the two
            // identical. Unlike the form-encoded requests, it is signed whole through
            // AuthenticateJson with the "application/json" content type.
            var body = JsonConvert.SerializeObject(new GetOrderRequest
            {
                Id = orderId
            });

            var guid = Guid.NewGuid();
            var now = DateTimeOffset.UtcNow;
            var time = now.ToUnixTimeMilliseconds();

            var endpoint = BitStampEndpoints.OpenOrder();

            var message =
                AuthenticateJson(endpoint.HttpMethod, endpoint.Uri.AbsolutePath,
                    endpoint.Uri.Query, guid.ToString(), time,
                    "application/json", body);


            return await _apiProcessor.ProcessPostRequest<BitStampOpenOrderResponse>(endpoint,
                (int)Endpoints.GetInstruments, new StringContent(body), message, guid.ToString(),
                time.ToString());
        }

        /// <summary>
        /// A signed POST without a body, read as a list of balance items.
        /// </summary>
        private async Task<List<BitStampAccountBalancesResponseItem>> GetAccountBalances()
        {
            var guid = Guid.NewGuid();
            var now = DateTimeOffset.UtcNow;
            var time = now.ToUnixTimeMilliseconds();

            var endpoint = BitStampEndpoints.AccountBalances();

            var message = Authenticate(endpoint.HttpMethod, endpoint.Uri.AbsolutePath,
                endpoint.Uri.Query, guid.ToString(), time);

            return await _apiProcessor.ProcessPostRequest<List<BitStampAccountBalancesResponseItem>>(
                endpoint, (int)Endpoints.GetInstruments, null, message, guid.ToString(),
                time.ToString());
        }

        /// <summary>
        /// Builds the application's instrument from an exchange market. MinLotSize is 10 to the
        /// power of minus BaseDecimals; for example, 8 decimals give 0.00000001. TickSize follows
        /// the digits after the point in the open price: "60123.45" gives 0.01, and "60000" gives
        /// 1.
        /// </summary>
        private BitStampInstrument CreateInstrument(BitStampInstrumentResponseItem item, string openPrice)
        {
            return new BitStampInstrument
            {
                Symbol = item.Name,
                BaseAsset = item.BaseCurrency,
                QuoteAsset = item.CounterCurrency,
                BaseAssetPrecision = item.BaseDecimals,
                QuotePrecision = item.CounterDecimals,
                Type = item.MarketType.ToLower() ==
                       EnumHelper.GetEnumMemberAttrValue(BitStampMarketType.Spot).ToLower()
                    ? BitStampMarketType.Spot
                    : BitStampMarketType.Futures,
                MinLotSize = 1 / Math.Pow(10, item.BaseDecimals),
                TickSize = 1 / Math.Pow(10,
                    openPrice.Contains(".") ? openPrice.Split('.')[1].Length : 0),
                ExchangeMarketSymbol = item.MarketSymbol,
                Notional = item.MinimumOrderValue
            };
        }

        private async Task<List<BitStampInstrumentResponseItem>> GetListOfInstruments(IRequest request)
        {
            return await _apiProcessor.ProcessGetRequest<List<BitStampInstrumentResponseItem>>(
                BitStampEndpoints.Instruments(),
                (int)Endpoints.GetInstruments, "AllInstruments");
        }

        /// <summary>
        /// Fetches the REST order book snapshot that SubscribeToDepth loads into the shared book
        /// before the diff socket opens.
        /// </summary>
        private async Task<BitStampDepthResponse> GetDepth(string symbol)
        {
            return await this._apiProcessor.ProcessGetRequest<BitStampDepthResponse>(
                BitStampEndpoints.OrderBook(symbol), (int)Endpoints.GetInstruments, "Depth");
        }


        /// <summary>
        /// Minute values map directly. An abbreviation of "h" maps 1/2/4/6/12 to hours and "d" maps
        /// 1/3 to days. Any other pair falls back to one minute.
        /// </summary>
        private BitStampKLineInterval ConvertDataSeriesToInterval(int value, string abbreviation)
        {
            if (value == 1 && abbreviation == "m")
            {
                return BitStampKLineInterval.OneMinute;
            }

            if (value == 3 && abbreviation == "m")
            {
                return BitStampKLineInterval.ThreeMinutes;
            }

            if (value == 5 && abbreviation == "m")
            {
                return BitStampKLineInterval.FiveMinutes;
            }

            if (value == 15 && abbreviation == "m")
            {
                return BitStampKLineInterval.FifteenMinutes;
            }

            if (value == 30 && abbreviation == "m")
            {
                return BitStampKLineInterval.ThirtyMinutes;
            }

            if (value == 1 && abbreviation == "h")
            {
                return BitStampKLineInterval.OneHour;
            }

            if (value == 2 && abbreviation == "h")
            {
                return BitStampKLineInterval.TwoHours;
            }

            if (value == 4 && abbreviation == "h")
            {
                return BitStampKLineInterval.FourHours;
            }

            if (value == 6 && abbreviation == "h")
            {
                return BitStampKLineInterval.SixHours;
            }

            if (value == 12 && abbreviation == "h")
            {
                return BitStampKLineInterval.TwelveHours;
            }

            if (value == 1 && abbreviation == "d")
            {
                return BitStampKLineInterval.OneDay;
            }

            if (value == 3 && abbreviation == "d")
            {
                return BitStampKLineInterval.ThreeDays;
            }

            return BitStampKLineInterval.OneMinute;
        }

        /// <summary>
        /// Builds the signature for form requests. The signed text is "BITSTAMP " and the API key,
        /// then the upper-case method, path, query, content type, nonce, timestamp and version,
        /// then the form fields as "key=value" joined by '&amp;'. With fields amount 0.5 and price
        /// 60000, the tail is "amount=0.5&amp;price=60000". The HMAC-SHA256 of that text under the
        /// secret is returned as upper-case hex. Requests without a body pass neither content type
        /// nor fields.
        /// </summary>
        private string Authenticate(HttpMethod httpMethod, string path, string query, string guid,
            long timestamp, string contentType = "", Dictionary<string, string> data = null)
        {
            StringBuilder postString = new StringBuilder();

            if (data != null)
            {
                foreach (var item in data)
                {
                    postString.Append($"{item.Key}={item.Value}&");
                }
            }

            var message =
                $"BITSTAMP {_apiKey}{httpMethod.ToString().ToUpper()}{path}{query}{contentType}{guid}{timestamp}{AUTH_VERSION}{postString.ToString().TrimEnd('&')}";

            // A new HMAC is keyed from the secret's UTF-8 bytes on each call. A null secret makes
            // GetBytes throw, so Configure must have set a secret before any signed request.
            var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(_secretKey));
            var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(message));

            var hashString =
                BitConverter.ToString(hash).Replace("-", "")
                    .ToUpperInvariant();

            return hashString;
        }

        /// <summary>
        /// Uses the same layout as Authenticate, but the payload is appended exactly as sent
        /// instead of being built from form fields.
        /// </summary>
        private string AuthenticateJson(HttpMethod httpMethod, string path, string query, string guid,
            long timestamp, string contentType = "", string payload = null)
        {
            var message =
                $"BITSTAMP {_apiKey}{httpMethod.ToString().ToUpper()}{path}{query}{contentType}{guid}{timestamp}{AUTH_VERSION}{payload}";

            var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(_secretKey));
            var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(message));

            var hashString =
                BitConverter.ToString(hash).Replace("-", "")
                    .ToUpperInvariant();

            return hashString;
        }

        /// <summary>
        /// Turns a request model into form fields. Each public property of the static type T
        /// becomes an entry named by its JsonProperty name, or by the property name if it has none.
        /// Null values are left out, bools become "True" or "False", a BitStampOrderSubType is
        /// written as its EnumMember value, and any other enum is left out.
        /// </summary>
        public static Dictionary<string, string> ToDictionary<T>(T obj)
        {
            var ret = new Dictionary<string, string>();

            var props = typeof(T).GetProperties();
            foreach (var prop in props)
            {
                // Try to find the JsonPropertyAttribute for the property
                var jsonPropertyAttribute =
                    (prop.GetCustomAttributes(typeof(JsonPropertyAttribute), false)
                        .FirstOrDefault() as JsonPropertyAttribute)?.PropertyName ?? prop.Name;

                // Check if the property is an enum
                string val;
                // The enum check comes first, so an enum property never reaches the ToString
                // branch; a sub type with no EnumMember attribute is left out.
                if (prop.PropertyType.IsEnum)
                {
                    // Get the enum value as a string
                    val = prop.PropertyType == typeof(BitStampOrderSubType)
                        ? typeof(BitStampOrderSubType)
                            .GetMember(prop.GetValue(obj).ToString())
                            .FirstOrDefault()?.GetCustomAttribute<EnumMemberAttribute>()?.Value
                        : null;
                }
                else
                {
                    val = prop.GetValue(obj)?.ToString();
                }

                if (val != null)
                {
                    ret.Add(jsonPropertyAttribute, val);
                }
            }

            return ret;
        }

        /// <summary>
        /// Static, so every client in the process shares the same futures and spot books, keyed by
        /// market symbol.
        /// </summary>
        private static readonly ConcurrentDictionary<string, OrderBook> mFutOrderBooks = new();

        private static readonly ConcurrentDictionary<string, OrderBook> mSpotOrderBooks = new();
    }
}
