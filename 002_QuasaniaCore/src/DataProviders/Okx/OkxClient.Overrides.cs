using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Okx.Models.Request;
using Quasania.Core.DataProviders.Okx.Models.Request.Custom;
using Quasania.Core.DataProviders.Okx.Models.Response;
using Quasania.Core.DataProviders.Okx.Models.WebSockets;
using Quasania.Core.DataProviders.Okx.WebSockets;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;
using KlineInterval = Quasania.Core.DataProviders.Okx.Enums.KlineInterval;
using Candle = Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes.Candle;

namespace Quasania.Core.DataProviders.Okx
{
    public partial class OkxClient : CommonClient
    {
        private OrderBook ApplySnapshot(OrderBook book)
        {
            // A snapshot takes the top book.Levels bids by descending price; for bids 10, 12, 11
            // with Levels = 2 this yields 12 then 11.
            var bidLevels = DictBidPrices.OrderByDescending(bid => bid.Key)
                .Take(book.Levels)
                .Select(x => x.Value).ToList();
            // Asks are taken lowest price first so that the best asks survive the Take.
            var askLevels = DictAskPrices.OrderBy(ask => ask.Key)
                .Take(book.Levels)
                .Select(x => x.Value).ToList();
            // The asks are reversed so they are inserted from the highest of the kept asks down to
            // the best one; unlike ApplyUpdate, this path does not clear the book first.
            askLevels.Reverse();
            foreach (var ask in askLevels)
            {
                book.Insert(MarketDataType.Ask, ask.Price, ask.Size);
            }
            foreach (var bid in bidLevels)
            {
                book.Insert(MarketDataType.Bid, bid.Price, bid.Size);
            }
            return book;
        }

        private OrderBook ApplyUpdate(OrderBook book)
        {
            // Bids are kept highest price first so that trimming the last entry always drops the
            // worst bid and keeps the best book.Levels prices.
            var bidLevels = new SortedList<double, double>(Comparer<double>.Create((a, b) => b.CompareTo(a)));
            // Asks use the default ascending order, so the last entry is the highest ask and is
            // the one trimmed when the count goes over book.Levels.
            var askLevels = new SortedList<double, double>();
            foreach (var bid in DictBidPrices.Select(x => x.Value))
            {
                var price = bid.Price;
                // The indexer overwrites an existing price instead of throwing, so a repeated
                // price keeps only its latest size and never adds a second level.
                bidLevels[price] = bid.Size;
                // Trimming after every insert keeps each list at no more than book.Levels entries;
                // with Levels = 2 and bids 10, 12, 11 the list ends as 12, 11.
                if (bidLevels.Count > book.Levels)
                {
                    bidLevels.RemoveAt(bidLevels.Count - 1);
                }
            }
            foreach (var ask in DictAskPrices.Select(x => x.Value))
            {
                var price = ask.Price;
                askLevels[price] = ask.Size;
                if (askLevels.Count > book.Levels)
                {
                    askLevels.RemoveAt(askLevels.Count - 1);
                }
            }
            // The book is cleared only after both trimmed lists are built, so it is rebuilt from
            // scratch rather than merged with earlier levels.
            book.Clear();
            foreach (var ask in askLevels)
            {
                book.Insert(MarketDataType.Ask, ask.Key, ask.Value);
            }
            foreach (var bid in bidLevels)
            {
                book.Insert(MarketDataType.Bid, bid.Key, bid.Value);
            }
            return book;
        }

        private async Task<OkxCandleStickResponse> GetCandleStickResponse(CandleSticksRequest request)
        {
            return await KlineCandlesticks(request);
        }

        /// <summary>
        /// Maps a value and unit such as 1 and "m" to an interval, as Okx.GetDataFormats names the
        /// codes (13 seconds is "30 seconds", 25 minutes "1 Hour") and as the interval enum holds
        /// the sizes (5 minutes, 4 hours, 1 month "M"); any pair not listed, including an unknown
        /// unit, falls back to OneSecond.
        /// </summary>
        private KlineInterval GetKlineInterval(int interval, string intervalUnit)
        {
            switch (interval)
            {
                case 1 when intervalUnit == "s":
                    return KlineInterval.OneSecond;
                case 13 when intervalUnit == "s":
                    return KlineInterval.ThirtySeconds;
                case 12 when intervalUnit == "s":
                    return KlineInterval.FifteenSeconds;
                case 61 when intervalUnit == "s":
                    return KlineInterval.FiveMinutes;
                case 63 when intervalUnit == "s":
                    return KlineInterval.FifteenMinutes;
                case 15 when intervalUnit == "s":
                    return KlineInterval.FifteenSeconds;
                case 30 when intervalUnit == "s":
                    return KlineInterval.ThirtySeconds;
                case 1 when intervalUnit == "m":
                    return KlineInterval.OneMinute;
                case 4 when intervalUnit == "m":
                    return KlineInterval.FiveMinutes;
                case 14 when intervalUnit == "m":
                    return KlineInterval.FifteenMinutes;
                case 20 when intervalUnit == "m":
                    return KlineInterval.ThirtyMinutes;
                case 25 when intervalUnit == "m":
                    return KlineInterval.OneHour;
                case 3 when intervalUnit == "m":
                    return KlineInterval.ThreeMinutes;
                case 5 when intervalUnit == "m":
                    return KlineInterval.FiveMinutes;
                case 15 when intervalUnit == "m":
                    return KlineInterval.FifteenMinutes;
                case 30 when intervalUnit == "m":
                    return KlineInterval.ThirtyMinutes;
                case 1 when intervalUnit == "h":
                    return KlineInterval.OneHour;
                case 2 when intervalUnit == "h":
                    return KlineInterval.TwoHours;
                case 4 when intervalUnit == "h":
                    return KlineInterval.FourHours;
                case 6 when intervalUnit == "h":
                    return KlineInterval.SixHours;
                case 12 when intervalUnit == "h":
                    return KlineInterval.TwelveHours;
                case 1 when intervalUnit == "d":
                    return KlineInterval.OneDay;
                case 1 when intervalUnit == "w":
                    return KlineInterval.OneWeek;
                case 1 when intervalUnit == "M":
                    return KlineInterval.OneMonth;
                default:
                    return KlineInterval.OneSecond;
            }
        }

        /// <summary>
        /// Gets the order state.
        /// </summary>
        /// <param name="orderState">State of the order.</param>
        /// <returns>Enums.OrderState.</returns>
        private OrderState GetOrderState(string orderState)
        {
            // Any state other than the four listed, including null, maps to Unknown rather than
            // throwing.
            return orderState switch
            {
                "canceled" => OrderState.Cancelled,
                "filled" => OrderState.Filled,
                "live" => OrderState.Open,
                "partially_filled" => OrderState.PartiallyFilled,
                _ => OrderState.Unknown
            };
        }

        /// <summary>
        /// Gets the order action.
        /// </summary>
        /// <param name="orderAction">The order action.</param>
        /// <returns>Enums.OrderAction.</returns>
        /// <exception cref="System.Exception"></exception>
        private OrderAction GetOrderAction(string orderAction)
        {
            // The side is lower-cased with the invariant culture so "BUY" and "Buy" both map to
            // Buy; null or any other value throws.
            switch (orderAction?.ToLowerInvariant())
            {
                case "buy":
                    return OrderAction.Buy;
                case "sell":
                    return OrderAction.Sell;
                default:
                    throw new Exception("Invalid order action: " + orderAction
                                                                 + " at GetOrderAction in OkxClient.cs.");
            }
        }

        /// <summary>
        /// Gets the exchange order type for an order type.
        /// </summary>
        /// <param name="orderType">The order type.</param>
        /// <returns>string.</returns>
        private string GetOkxOrderType(OrderType orderType)
        {
            switch (orderType)
            {
                case OrderType.Limit:
                    return "order-type-limit";
                case OrderType.Market:
                    return "order-type-market";
                case OrderType.StopLimit:
                case OrderType.StopMarket:
                    return "order-type-stop";
                default:
                    return "order-type-limit";
            }
        }

        /// <summary>
        /// Changes the order.
        /// </summary>
        /// <param name="request">The request.</param>
        public override async Task ChangeOrder(IRequest request)
        {
            await SendOrderAsync(request);
        }

        /// <summary>
        /// Configures the specified client configuration.
        /// </summary>
        /// <param name="clientConfiguration">The client configuration.</param>
        public override void Configure(ClientConfiguration clientConfiguration)
        {
            // Credentials are set before the processor is built below, since the processor is
            // created with these values.
            _apiKey = clientConfiguration.ApiKey;
            _secretKey = clientConfiguration.SecretKey;
            _requestClient.SetRateLimiting(clientConfiguration.EnableRateLimiting);
            _requestClient.SetAPIKey("CB-VERSION", _apiKey);
            // The exchange's demo trading is asked for by this header, set in test mode.
            _requestClient.SetReference("x-simulated-trading", clientConfiguration.IsTestMode ? "1" : null);
            ConnectionId = clientConfiguration.ConnectionId;
            ServerName = clientConfiguration.ServerName;
            IsTestMode = clientConfiguration.IsTestMode;
            // The passphrase is only read from an exchange-specific configuration; with a plain
            // configuration _passphrase keeps its earlier value.
            if (clientConfiguration is OkxClientConfiguration okxClientConfiguration)
            {
                _passphrase = okxClientConfiguration.Passphrase;
            }
            // A new processor and cache manager replace any earlier ones on each call, so cached
            // results from a previous configuration are not reused.
            _apiProcessor = new OkxAPIProcessor(_apiKey, _secretKey, _passphrase, new APICacheManager());
            _apiProcessor.SetCacheTime(clientConfiguration.CacheTime);
            _apiProcessor.RequestClient = _requestClient;
        }

        /// <summary>
        /// Connects the specified request.
        /// </summary>
        /// <param name="request">The request.</param>
        public override async Task<bool> Connect(IRequest request)
        {
            // Connection steps run in order: the login with the account's balance, then the
            // account's orders and positions.
            if (!await Ping())
            {
                return false;
            }
            await InitAccount();
            return true;
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public override void Disconnect()
        {
            _positionCollection?.Clear();
            _orderCollection?.Clear();
            foreach (var subAccount in SubAccounts.Values)
            {
                subAccount.Clear();
            }
            UnsubcribeMarketDataWebSockets();
            // The user data socket is only torn down for private clients; _webSocketClient is disposed but not
            // set to null.
            if (_webSocketClient != null && IsPrivate)
            {
                _webSocketClient.UnsubscribeUserDataWebSocket(_connectionId);
                _webSocketClient.CloseWebSocketInstance(_connectionId, false);
                _webSocketClient.Dispose();
            }
        }

        /// <summary>
        /// Gets the depth data request.
        /// </summary>
        /// <param name="dataSeriesParams">The data series parameters.</param>
        /// <returns>The IRequest object.</returns>
        public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            if (dataSeriesParams.Instrument == null)
            {
                return null;
            }
            var request = new DepthDataRequest
            {
                Symbol = dataSeriesParams.Instrument.Symbol
            };
            // Any instrument type other than spot, compared upper-cased, is treated as futures.
            request.MarketType = dataSeriesParams.Instrument.Type.ToUpper() != InstrumentType.SPOT
                ? Enums.MarketType.Futures
                : Enums.MarketType.Spot;
            return request;
        }

        /// <summary>
        /// Gets the historical data.
        /// </summary>
        /// <param name="request">The request.</param>
        public override async Task<IResponse> GetHistoricalData(IRequest request)
        {
            switch (request)
            {
                case CandleSticksRequest candleSticksRequest:
                    {
                        var result = await GetCandleStickResponse(candleSticksRequest);
                        // The exchange sends the newest candle first; the response holds them
                        // oldest first.
                        return new HistoricalDataResponse
                        {
                            IsSucceed = result.Code == 0,
                            Message = result.Message,
                            Candles = (result.Data ?? new List<KlineCandleStick>()).OrderBy(a => a.OpenTime)
                                .Select(a => (IHistoricalCandle)new Candle
                                {
                                    Symbol = candleSticksRequest.InstId,
                                    Time = a.OpenTime,
                                    Open = (double)a.Open,
                                    High = (double)a.High,
                                    Low = (double)a.Low,
                                    Close = (double)a.Close,
                                    Volume = (double)a.Volume
                                }).ToList()
                        };
                    }
            }

            // Only candle requests are handled; any other request type throws.
            throw new Exception("<OKX> ERROR WITH REQUEST SENT: " + request);
        }

        /// <summary>
        /// Gets the historical data request.
        /// </summary>
        /// <param name="dataSeriesParams">The data series parameters.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns>The IRequest object.</returns>
        public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate, DateTime endDate)
        {
            // After (candles earlier than) is given the end date and Before (candles newer than) the
            // start date, and each request asks for at most 100 candles.
            var request = new CandleSticksRequest
            {
                Bar = GetKlineInterval(dataSeriesParams.DataSeriesValue, dataSeriesParams.DataSeriesType.ToAbbr()),
                InstId = dataSeriesParams.Instrument.Symbol,
                Before = startDate,
                After = endDate,
                Limit = 100,
                IsTestMode = IsTestMode
            };
            return request;
        }

        /// <summary>
        /// Gets the available instruments.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>An IResponse object.</returns>
        public override async Task<IResponse> GetInstruments(IRequest request)
        {
            return await GetRecalculatedInstrumentsInfo();
        }

        /// <summary>
        /// Gets the tickers available.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>An IResponse object.</returns>
        public override async Task<IResponse> GetTickers(IRequest request)
        {
            return await GetTickersAll();
        }

        /// <summary>
        /// Initializes the account.
        /// </summary>
        public override async Task<bool> InitAccount()
        {
            // Open orders, then positions; the private sockets were joined at login.
            await UpdateOrders();
            await UpdatePositions();
            return true;
        }

        /// <summary>
        /// Gets the order identifier.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <returns>string.</returns>
        public override string GetOrderId(Instrument instrument = null)
        {
            // Each call returns a new 32-character hex Guid without dashes; the instrument
            // argument is not used.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Subscribes to depth.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="depthCallback">The depth callback.</param>
        public override void SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> depthCallback)
        {
            if (request is DepthDataRequest depthDataRequest)
            {
                var marketType = depthDataRequest.MarketType;
                var symbol = depthDataRequest.Symbol;
                var depth = depthDataRequest.Levels;
                // The socket client is created lazily and shared by depth, trade and user data
                // subscriptions.
                _webSocketClient ??= new(this);
                //We use a dictionary so multiple subscribers can receive the same callback
                _depthCallbacks.TryAdd(depthCallback, request);
                ConcurrentDictionary<string, Guid> _selectedSubscriptions;
                ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> _selectedCallbacks;
                ConcurrentDictionary<string, OrderBook> _selectedOrderBooks;
                if (marketType == Enums.MarketType.Futures)
                {
                    _selectedSubscriptions = _depthFuturesSubscriptions;
                    _selectedCallbacks = _depthFuturesCallbacks;
                    _selectedOrderBooks = _futureOrderBooks;
                }
                else
                {
                    _selectedSubscriptions = _depthSpotSubscriptions;
                    _selectedCallbacks = _depthSpotCallbacks;
                    _selectedOrderBooks = _spotOrderBooks;
                }
                Interlocked.CompareExchange(ref _depthLock, new object(), null);
                // The shared bid and ask price dictionaries are emptied on every subscribe,
                // including subscribes for a symbol that already has a live socket.
                DictBidPrices.Clear();
                DictAskPrices.Clear();
                // Only the first subscriber for a symbol opens a depth web socket; later
                // subscribers reuse it and are only added to the callback list.
                if (!_selectedSubscriptions.ContainsKey(symbol))
                {
                    //Create a collection of callbacks for each client that wants updates on this depth subscription
                    var list = new List<Action<string, OrderBookResult, int?>> { depthCallback };
                    lock (_depthLock)
                    {
                        _selectedCallbacks.TryAdd(symbol, list);
                    }
                    // _userDataMessages holds the client's handlers, DepthMessageHandler among them.
                    var guid = _webSocketClient.ConnectToDepthWebSocket(_userDataMessages, symbol, IsTestMode, marketType);
                    _selectedSubscriptions.TryAdd(symbol, guid);
                }
                else
                {
                    //Add another callback to get updates for the same symbol depth subscription.
                    if (_selectedCallbacks.TryGetValue(depthDataRequest.Symbol, out var callbacks))
                    {
                        lock (_depthLock)
                        {
                            // A callback is added only once per symbol, so subscribing the same
                            // delegate twice does not double its updates.
                            if (!callbacks.Contains(depthCallback))
                            {
                                //Return last depth to having this callback for first time subscribers
                                if (_selectedOrderBooks.TryGetValue(depthDataRequest.Symbol, out var book))
                                {
                                    depthCallback(depthDataRequest.Symbol,
                                        new OrderBookResult() { Snapshot = book, IsNewBook = true }, default);
                                }
                                callbacks.Add(depthCallback);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes from depth.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="depthCallback">The depth callback.</param>
        public override void UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult, int?> depthCallback)
        {
            if (request is DepthDataRequest depthDataRequest)
            {
                ConcurrentDictionary<string, Guid> _selectedSubscriptions;
                ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> _selectedCallbacks;
                ConcurrentDictionary<string, OrderBook> _selectedOrderBooks;
                if (depthDataRequest.MarketType == Enums.MarketType.Futures)
                {
                    _selectedSubscriptions = _depthFuturesSubscriptions;
                    _selectedCallbacks = _depthFuturesCallbacks;
                    _selectedOrderBooks = _futureOrderBooks;
                }
                else
                {
                    _selectedSubscriptions = _depthSpotSubscriptions;
                    _selectedCallbacks = _depthSpotCallbacks;
                    _selectedOrderBooks = _spotOrderBooks;
                }
                // Unsubscribing a symbol with no callback list does nothing, not even removing the
                // callback from _depthCallbacks.
                if (_selectedCallbacks.ContainsKey(depthDataRequest.Symbol) && _selectedCallbacks.TryGetValue(depthDataRequest.Symbol, out List<Action<string, OrderBookResult, int?>> callbacks))
                {
                    _depthCallbacks.TryRemove(depthCallback, out _);
                    // While other subscribers remain, only this callback is removed and the socket
                    // stays open.
                    if (callbacks.Count > 1)
                    {
                        callbacks.Remove(depthCallback);
                    }
                    else
                    {
                        // The last subscriber for a symbol closes the socket and drops its cached
                        // book, so a later subscribe opens a fresh socket and starts without a
                        // cached book.
                        if (_selectedSubscriptions.ContainsKey(depthDataRequest.Symbol))
                        {
                            _selectedSubscriptions.TryRemove(depthDataRequest.Symbol, out var existingGuid);
                            _webSocketClient.CloseWebSocketInstance(existingGuid, false);
                        }
                        if (_selectedOrderBooks.ContainsKey(depthDataRequest.Symbol))
                        {
                            _selectedOrderBooks.TryRemove(depthDataRequest.Symbol, out _);
                        }
                        // The callback list itself is removed from the map, so a later subscribe
                        // for this symbol takes the first-subscriber path.
                        if (_selectedCallbacks.TryRemove(depthDataRequest.Symbol, out List<Action<string, OrderBookResult, int?>> _selectedCallback))
                        {
                            _selectedCallback.Remove(depthCallback);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the web socket instance.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        protected override void CloseWebSocketInstance(Guid guid)
        {
            _webSocketClient.CloseWebSocketInstance(guid, false);
        }

        /// <summary>
        /// Connects to trades web socket.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="liveCallbackList">The live callback list.</param>
        /// <returns>System.Guid.</returns>
        protected override Guid ConnectToTradesWebSocket(Instrument instrument, List<Action<string, IEnumerable<ICandle>>> liveCallbackList)
        {
            var symbol = instrument.Symbol;
            // The symbol is captured in the handler so every trade message on this socket is
            // reported for that symbol with one-second periods; the last trade's price is kept as
            // the instrument's last price.
            return _webSocketClient.ConnectToTradesWebSocket(new WebSocketMessageHandler<OkxTradeResponse>(data =>
            {
                SetLastPrice(instrument, data.Data.Last().Price);
                SendTradePacketsInFuture(data, liveCallbackList, symbol);
            }), symbol, IsTestMode);
        }

        /// <summary>
        /// Creates the web socket client.
        /// </summary>
        protected override void CreateWebSocketClient()
        {
            _webSocketClient ??= new(this);
        }
    }
}
