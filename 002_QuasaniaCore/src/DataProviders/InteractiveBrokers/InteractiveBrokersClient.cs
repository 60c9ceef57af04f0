/*
 * Connects the program to TWS or IB Gateway through one IBWrapper, turning the wrapper's events
 * into the base client's responses, events and callbacks. Contract and historical-bar requests
 * register a TaskCompletionSource and a result list under a request id. Items for that id are
 * collected into the list until the wrapper reports the end, or an error with the id, which
 * completes the task. Live bars and depth are also keyed by request id, and their callback lists
 * are copied under a lock before being invoked. Orders carry TWS's order id as their Sid, so
 * placing, changing, cancelling, status and errors all find the order through that number.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using IBApi;
using IBSampleApp;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.InteractiveBrokers.Models;
using Quasania.Core.DataProviders.InteractiveBrokers.Models.Request;
using Quasania.Core.DataProviders.InteractiveBrokers.Models.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;
using Order = Quasania.Core.Market.Order;

namespace Quasania.Core.DataProviders.InteractiveBrokers
{
    /// <summary>
    /// The client of TWS or IB Gateway through the TWS API (IBWrapper holds the API's socket and
    /// callbacks). A request is matched to its answer by its id: the answer's end, or an error
    /// with that id, ends it. Live candles are TWS's 5-second real-time bars, depth its market
    /// depth rows; orders, positions and cash balances arrive as TWS reports them.
    /// </summary>
    public class InteractiveBrokersClient : CommonClient
    {
        #region Fields

        /// <summary>
        /// Bar length in seconds passed to reqRealTimeBars; each live bar therefore covers this
        /// many seconds.
        /// </summary>
        private const int RealTimeBarSeconds = 5;
        /// <summary>
        /// Number of book rows asked for on every depth subscription.
        /// </summary>
        private const int DepthRows = 10;

        /// <summary>
        /// Single wrapper per client; its events are wired once in the constructor and it owns the
        /// socket every request goes through.
        /// </summary>
        private readonly IBWrapper _wrapper = new IBWrapper();
        /// <summary>
        /// Replaced by Configure; the default lets Connect run even if no configuration was ever
        /// given.
        /// </summary>
        private IBClientConfiguration _configuration = new IBClientConfiguration();

        /// <summary>Requests waiting for their answer: null when answered, else the error.</summary>
        private readonly ConcurrentDictionary<int, TaskCompletionSource<string>> _requests = new ConcurrentDictionary<int, TaskCompletionSource<string>>();
        /// <summary>
        /// Result lists for contract-detail requests, filled by Collect; a list must be registered
        /// before the request is sent, or items for its id are dropped.
        /// </summary>
        private readonly ConcurrentDictionary<int, List<IBInstrument>> _contracts = new ConcurrentDictionary<int, List<IBInstrument>>();
        /// <summary>
        /// Result lists for historical-bar requests, following the same register-before-send rule
        /// as the contract lists.
        /// </summary>
        private readonly ConcurrentDictionary<int, List<IHistoricalCandle>> _bars = new ConcurrentDictionary<int, List<IHistoricalCandle>>();

        /// <summary>
        /// Maps the Guid handed to the caller to the real-time-bars request id, so
        /// CloseWebSocketInstance can cancel the right stream.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, int> _liveRequests = new ConcurrentDictionary<Guid, int>();
        /// <summary>
        /// The callback list stored here is the caller's own list, not a copy, so callbacks the
        /// caller adds later are seen by OnRealtimeBar.
        /// </summary>
        private readonly ConcurrentDictionary<int, (Instrument Instrument, List<Action<string, IEnumerable<ICandle>>> Callbacks)> _liveBars =
            new ConcurrentDictionary<int, (Instrument, List<Action<string, IEnumerable<ICandle>>>)>();

        /// <summary>Depth subscriptions by symbol and exchange.</summary>
        private readonly ConcurrentDictionary<string, (int ReqId, string Symbol)> _depthRequests = new ConcurrentDictionary<string, (int, string)>();

        #endregion

        public InteractiveBrokersClient(ClientConfiguration configuration = null)
        {
            // The order and position dictionaries of the base class start empty for each client.
            _orderCollection = new Dictionary<string, Order>();
            _positionCollection = new Dictionary<string, Position>();

            // Errors serve two paths: they end waiting requests and reject orders that TWS has not
            // accepted.
            _wrapper.ErrorReceived += OnError;
            // Contract items go into the list registered for their request id; the end signal
            // completes the waiting task with null, meaning success.
            _wrapper.ContractReceived += (reqId, instrument) => Collect(_contracts, reqId, instrument);
            _wrapper.ContractsEnded += reqId => EndRequest(reqId, null);
            // Historical bars follow the same collect-then-end pattern as contract details.
            _wrapper.BarReceived += (reqId, candle) => Collect(_bars, reqId, candle);
            _wrapper.BarsEnded += reqId => EndRequest(reqId, null);
            _wrapper.RealtimeBarReceived += OnRealtimeBar;
            _wrapper.DepthReceived += OnDepth;
            _wrapper.OrderStatusReceived += OnOrderStatus;
            _wrapper.PositionReceived += OnPosition;
            _wrapper.AssetReceived += OnAsset;
            _wrapper.AccountReceived += account => AccountChanged?.Invoke(this, account);

            // Without a configuration here, Configure must be called later to use anything but the
            // default host, port and client id.
            if (configuration != null)
            {
                Configure(configuration);
            }
        }

        #region Connection

        public override void Configure(ClientConfiguration clientConfiguration)
        {
            // A configuration that is not an IBClientConfiguration falls back to defaults, yet its
            // ConnectionId and IsTestMode are still copied; the argument must not be null.
            _configuration = clientConfiguration as IBClientConfiguration ?? new IBClientConfiguration();
            ConnectionId = clientConfiguration.ConnectionId;
            IsTestMode = clientConfiguration.IsTestMode;
        }

        public override async Task<bool> Connect(IRequest request)
        {
            // The request argument is not used; where to connect comes only from the stored
            // configuration.
            var connected = await _wrapper.Connect(_configuration.Host, _configuration.Port, _configuration.ClientId);
            // The wrapper's message is copied even when the connection fails, so callers can show
            // why.
            Message = _wrapper.Message;
            // InitAccount runs only after a successful connection, thanks to the short-circuit.
            return connected && await InitAccount();
        }

        /// <summary>Asks for the positions and for the values of the first account.</summary>
        public override Task<bool> InitAccount()
        {
            // Positions arrive later through OnPosition.
            _wrapper.Socket.reqPositions();
            // Only the first account gets value updates; with no accounts only positions are
            // requested.
            var account = _wrapper.Accounts.FirstOrDefault();
            if (account != null)
            {
                _wrapper.Socket.reqAccountUpdates(true, account);
            }
            // The result is the socket's current state, not confirmation that any account data
            // arrived.
            return Task.FromResult(_wrapper.Socket.IsConnected());
        }

        public override void Disconnect()
        {
            _wrapper.Disconnect();
        }

        public override ITradingOptions CreateTradingOptions()
        {
            return new IBTradingOptions();
        }

        public override Task InitTradingOptions(Instrument instrument, ITradingOptions tradingOptions)
        {
            // The options load their own data for the instrument.
            return tradingOptions.Init(instrument);
        }

        #endregion

        #region Market data

        /// <summary>Contracts of a symbol and type (the program's name, such as Stock, or TWS's).</summary>
        public override async Task<IResponse> GetInstruments(IRequest request)
        {
            // Other request types, or a search with no match, give an empty list.
            var instruments = new List<IBInstrument>();
            if (request is FindInstrumentsRequest find)
            {
                var reqId = _wrapper.NextRequestId();
                // The type goes through GetProviderMarketType, so both the program's name and
                // TWS's own code work.
                var contract = new Contract { Symbol = find.Symbol, SecType = (string)GetProviderMarketType(find.Type) };
                _contracts[reqId] = instruments;
                // The error text is discarded here; contracts received before an error are still
                // returned.
                await Request(reqId, () => _wrapper.Socket.reqContractDetails(reqId, contract));
                // Removed after the end so late items for this id are dropped.
                _contracts.TryRemove(reqId, out _);
            }
            return new InstrumentsResponse { Instruments = instruments };
        }

        public override Task<IResponse> GetTickers(IRequest request)
        {
            throw new NotSupportedException("Interactive Brokers: no tickers");
        }

        public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate, DateTime endDate)
        {
            // The id is taken now, so the request object carries the id that GetHistoricalData
            // registers and sends.
            return new GetKlinesCandlesticksRequest
            {
                ReqId = _wrapper.NextRequestId(),
                Contract = ToContract(dataSeriesParams.Instrument),
                End = endDate.ToUniversalTime().ToString("yyyyMMdd-HH:mm:ss", CultureInfo.InvariantCulture),
                Duration = GetDuration(endDate - startDate),
                BarSize = GetBarSize(dataSeriesParams.DataSeriesType, dataSeriesParams.DataSeriesValue)
            };
        }

        /// <summary>Bars of all hours, their time in epoch seconds (formatDate 2).</summary>
        public override async Task<IResponse> GetHistoricalData(IRequest request)
        {
            // Any other request type gets a response whose IsSucceed keeps its default value.
            if (request is not GetKlinesCandlesticksRequest klines)
            {
                return new HistoricalDataResponse { Message = "Interactive Brokers: not a candles request" };
            }

            var candles = new List<IHistoricalCandle>();
            // Registered before sending, so bars arriving at once are not lost.
            _bars[klines.ReqId] = candles;
            // The task yields null on a normal end, or the error text when an error with this id
            // arrives.
            var error = await Request(klines.ReqId, () => _wrapper.Socket.reqHistoricalData(klines.ReqId, klines.Contract, klines.End,
                klines.Duration, klines.BarSize, WhatToShow(klines.Contract), 0, 2, false, null));
            _bars.TryRemove(klines.ReqId, out _);
            // Symbols are set after the list is unregistered, when no more bars can be added.
            candles.ForEach(c => c.Symbol = klines.Contract.Symbol);
            // Bars received before an error are still returned, with IsSucceed false.
            return new HistoricalDataResponse { IsSucceed = error == null, Message = error, Candles = candles };
        }

        protected override Guid ConnectToTradesWebSocket(Instrument instrument, List<Action<string, IEnumerable<ICandle>>> liveCallbackList)
        {
            var guid = Guid.NewGuid();
            var reqId = _wrapper.NextRequestId();
            var contract = ToContract(instrument);
            // Registered before reqRealTimeBars so the first bar finds its entry.
            _liveBars[reqId] = (instrument, liveCallbackList);
            _liveRequests[guid] = reqId;
            _wrapper.Socket.reqRealTimeBars(reqId, contract, RealTimeBarSeconds, WhatToShow(contract), false, null);
            return guid;
        }

        /// <summary>TWS streams everything through the API's one socket: there is no socket to create.</summary>
        protected override void CreateWebSocketClient()
        {
        }

        protected override void CloseWebSocketInstance(Guid guid)
        {
            // An unknown Guid does nothing; the entry is removed before cancelling, so bars still
            // in flight are ignored.
            if (_liveRequests.TryRemove(guid, out var reqId))
            {
                _liveBars.TryRemove(reqId, out _);
                _wrapper.Socket.cancelRealTimeBars(reqId);
            }
        }

        public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            return new LiveDataRequest { Instrument = dataSeriesParams.Instrument };
        }

        public override void SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            if (request is not LiveDataRequest { Instrument: { } instrument })
            {
                return;
            }

            // Subscribers to the same symbol and exchange share one key, and so one TWS depth
            // request.
            var key = instrument.Symbol + "_" + instrument.Exchange;
            // The callback list lives in the base class's dictionary and is created on first use.
            var callbacks = _depthSpotCallbacks.GetOrAdd(key, _ => new List<Action<string, OrderBookResult, int?>>());
            int reqId;
            lock (_depthLock)
            {
                // A callback already subscribed is not added twice.
                if (!callbacks.Contains(callback))
                {
                    callbacks.Add(callback);
                }
                // If a request for this key exists, the new callback just joins it.
                if (_depthRequests.ContainsKey(key))
                {
                    return;
                }
                // The id is reserved inside the lock so two concurrent subscribers cannot both
                // start a request.
                reqId = _wrapper.NextRequestId();
                _depthRequests[key] = (reqId, instrument.Symbol);
            }
            // The request itself is sent outside the lock.
            _wrapper.SubscribeDepth(reqId, ToContract(instrument), DepthRows);
        }

        public override void UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            if (request is not LiveDataRequest { Instrument: { } instrument })
            {
                return;
            }

            var key = instrument.Symbol + "_" + instrument.Exchange;
            lock (_depthLock)
            {
                // Nothing happens for an unknown key or callback, or while other callbacks remain;
                // only the last one ends the subscription.
                if (!_depthSpotCallbacks.TryGetValue(key, out var callbacks) || !callbacks.Remove(callback) || callbacks.Count > 0)
                {
                    return;
                }
                _depthSpotCallbacks.TryRemove(key, out _);
                if (_depthRequests.TryRemove(key, out var depth))
                {
                    // The TWS request is cancelled only if one was recorded for this key.
                    _wrapper.UnsubscribeDepth(depth.ReqId);
                }
            }
        }

        /// <summary>TWS's security type of the program's instrument type (Stock gives STK); others as given.</summary>
        protected override object GetProviderMarketType(string marketType)
        {
            // The lookup ignores case; unknown types, such as codes already in TWS's form, pass
            // through unchanged.
            return InteractiveBrokersInstrumentManager.TypeConvertTable.TryGetValue(marketType?.ToUpper() ?? "", out var secType) ? secType : marketType;
        }

        #endregion

        #region Orders

        /// <summary>The order gets the next order id of TWS as its Sid.</summary>
        public override Task SubmitOrder(IRequest request)
        {
            if (request is SubmitOrderRequest { Order: { } order } submit)
            {
                // The order id comes from the wrapper and becomes the key the status callbacks
                // use.
                var orderId = _wrapper.NextOrderId();
                order.Sid = orderId.ToString(CultureInfo.InvariantCulture);
                // PendingSubmit marks the order as not yet accepted, which OnError checks before
                // rejecting it.
                order.OrderState = OrderState.PendingSubmit;
                lock (lockRepoObject)
                {
                    // Stored before placeOrder so a status or error arriving at once finds the
                    // order.
                    _orderCollection[order.Sid] = order;
                }
                // The trading options' time in force, when given, overrides the order's own.
                _wrapper.Socket.placeOrder(orderId, ToContract(order.Instrument), ToOrder(order, submit.TradingOptions?.TimeInForce ?? order.TimeInForce));
            }
            return Task.CompletedTask;
        }

        /// <summary>TWS changes an order that is placed again under its id.</summary>
        public override Task ChangeOrder(IRequest request)
        {
            if (request is ChangeOrderRequest { Order: { } order } change)
            {
                // The new order takes the old order's Sid, so TWS modifies that order and the
                // stored entry is replaced.
                order.Sid = change.OldOrder?.Sid ?? order.Sid;
                lock (lockRepoObject)
                {
                    _orderCollection[order.Sid] = order;
                }
                // The Sid must be an integer; int.Parse throws otherwise.
                _wrapper.Socket.placeOrder(int.Parse(order.Sid, CultureInfo.InvariantCulture), ToContract(order.Instrument), ToOrder(order, order.TimeInForce));
            }
            return Task.CompletedTask;
        }

        public override Task CancelOrder(IRequest request)
        {
            if (request is CancelOrderRequest { Order: { } order })
            {
                // This only asks TWS to cancel; the resulting state arrives later through
                // OnOrderStatus.
                _wrapper.Socket.cancelOrder(int.Parse(order.Sid, CultureInfo.InvariantCulture), "");
            }
            return Task.CompletedTask;
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// An error ends the request of its id; otherwise an order of that id that TWS has not
        /// accepted yet is rejected.
        /// </summary>
        private void OnError(ErrorMessage error)
        {
            // Message always holds the text of the latest error.
            Message = error.ToString();
            // An error whose id belongs to a waiting request completes that request and goes no
            // further.
            if (EndRequest(error.RequestId, Message))
            {
                return;
            }

            Order order;
            lock (lockRepoObject)
            {
                // Only orders still PendingSubmit are rejected; errors for other orders just
                // update Message.
                if (!_orderCollection.TryGetValue(error.RequestId.ToString(CultureInfo.InvariantCulture), out order) || order.OrderState != OrderState.PendingSubmit)
                {
                    return;
                }
            }
            order.OrderState = OrderState.Rejected;
            order.Comment = error.Message;
            OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
        }

        /// <summary>
        /// Status for an order id not in the collection is ignored.
        /// </summary>
        private void OnOrderStatus(int orderId, OrderState state, double filled, double avgFillPrice)
        {
            Order order;
            lock (lockRepoObject)
            {
                if (!_orderCollection.TryGetValue(orderId.ToString(CultureInfo.InvariantCulture), out order))
                {
                    return;
                }
            }
            order.OrderState = state;
            // The fill price changes only once something has filled; a report with zero filled
            // keeps the previous price.
            if (filled > 0)
            {
                order.FillPrice = avgFillPrice;
            }
            if (state == OrderState.Filled)
            {
                // The fill date is the local receipt time in UTC.
                order.OrderFillDate = DateTime.UtcNow;
            }
            OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
        }

        private void OnPosition(Position position)
        {
            // Positions are keyed by symbol alone within the collection.
            var symbol = position.Instrument.Symbol;
            lock (lockRepoObject)
            {
                var subAccount = GetSubAccount(position.SubAccount);
                // A flat position removes the symbol from the sub-account and the collection.
                if (position.MarketPosition == MarketPosition.Flat)
                {
                    subAccount.RemovePosition(symbol);
                    _positionCollection.Remove(symbol);
                }
                else
                {
                    subAccount.AddPosition(position);
                    _positionCollection[symbol] = position;
                }
            }
            // The event is raised for flat positions too, so listeners learn of the removal.
            PositionChanged?.Invoke(this, new PositionChangedResponse { Position = position });
        }

        private void OnAsset(Asset asset)
        {
            lock (lockRepoObject)
            {
                // The sub-account is created on first use by GetSubAccount.
                GetSubAccount(asset.SubAccount).AddAsset(asset);
            }
            AssetChanged?.Invoke(this, new AssetChangedResponse { Asset = asset });
        }

        private void OnRealtimeBar(int reqId, ICandle candle)
        {
            // Bars for cancelled or unknown ids are dropped.
            if (!_liveBars.TryGetValue(reqId, out var live))
            {
                return;
            }

            // The last price is updated from the bar's close before callbacks run.
            SetLastPrice(live.Instrument, candle.C);
            List<Action<string, IEnumerable<ICandle>>> callbacks;
            lock (lockRepoObject)
            {
                // Copied under the lock so callbacks run without holding it while the list may
                // change.
                callbacks = live.Callbacks.ToList();
            }
            callbacks.ForEach(callback => callback(live.Instrument.Symbol, new[] { candle }));
            UpdateLive(live.Instrument.Symbol, new[] { candle });
        }

        private void OnDepth(int reqId, OrderBookResult book)
        {
            // Linear search by request id; when nothing matches, the default pair has a null key.
            var depth = _depthRequests.FirstOrDefault(a => a.Value.ReqId == reqId);
            if (depth.Key == null || !_depthSpotCallbacks.TryGetValue(depth.Key, out var callbacks))
            {
                return;
            }

            List<Action<string, OrderBookResult, int?>> current;
            lock (_depthLock)
            {
                current = callbacks.ToList();
            }
            // No third value is passed for depth updates from TWS.
            current.ForEach(callback => callback(depth.Value.Symbol, book, null));
        }

        #endregion

        #region Helpers

        /// <summary>Sends a request and waits for its end: null when answered, else the error.</summary>
        private Task<string> Request(int reqId, Action send)
        {
            // RunContinuationsAsynchronously keeps the awaiting code off the wrapper's callback
            // thread that calls TrySetResult.
            var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Registered before sending so an immediate end or error finds it.
            _requests[reqId] = answer;
            send();
            // The task completes only through EndRequest.
            return answer.Task;
        }

        private bool EndRequest(int reqId, string error)
        {
            // TryRemove lets each request complete once; false for ids not waiting, which makes
            // OnError go on to the orders.
            return _requests.TryRemove(reqId, out var answer) && answer.TrySetResult(error);
        }

        private static void Collect<T>(ConcurrentDictionary<int, List<T>> answers, int reqId, T item)
        {
            // Items for ids with no registered list are dropped; the list itself is the lock for
            // concurrent adds.
            if (answers.TryGetValue(reqId, out var list))
            {
                lock (list)
                {
                    list.Add(item);
                }
            }
        }

        private SubAccount GetSubAccount(string name)
        {
            // Sub-accounts are created on first use; the callers hold lockRepoObject.
            if (!_SubAccounts.TryGetValue(name, out var subAccount))
            {
                subAccount = new SubAccount { Name = name };
                _SubAccounts[name] = subAccount;
            }
            return subAccount;
        }

        /// <summary>A stored instrument's contract: TWS finds it by its ConId (kept as DpId) and exchange.</summary>
        private Contract ToContract(Instrument instrument)
        {
            // ConId is 0 when DpId is not an integer, leaving symbol, type, exchange and currency
            // to identify the contract.
            return new Contract
            {
                ConId = int.TryParse(instrument.DpId, NumberStyles.Integer, CultureInfo.InvariantCulture, out var conId) ? conId : 0,
                Symbol = instrument.Symbol,
                SecType = (string)GetProviderMarketType(instrument.Type),
                LocalSymbol = instrument.LocalSymbol,
                Exchange = instrument.Exchange,
                Currency = instrument.Currency
            };
        }

        private static IBApi.Order ToOrder(Order order, TimeInForce timeInForce)
        {
            // Buy-like actions map to BUY and every other action to SELL; unsupported order types
            // throw before anything is sent.
            return new IBApi.Order
            {
                Action = order.OrderAction is OrderAction.Buy or OrderAction.BUY or OrderAction.BuyToCover or OrderAction.CloseShort or OrderAction.Long ? "BUY" : "SELL",
                OrderType = order.OrderType switch
                {
                    OrderType.Market => "MKT",
                    OrderType.Limit => "LMT",
                    OrderType.Stop or OrderType.StopMarket => "STP",
                    OrderType.StopLimit => "STP LMT",
                    _ => throw new NotSupportedException("Interactive Brokers: order type " + order.OrderType)
                },
                TotalQuantity = (decimal)order.Quantity,
                LmtPrice = order.LimitPrice,
                AuxPrice = order.StopPrice,
                Tif = timeInForce is TimeInForce.GoodTillCancel or TimeInForce.GTC ? "GTC" : "DAY",
                OrderRef = order.Guid
            };
        }

        /// <summary>Currency pairs have no trades: their bars are of the midpoint.</summary>
        private static string WhatToShow(Contract contract)
        {
            // Every other security type shows trades.
            return contract.SecType == "CASH" ? "MIDPOINT" : "TRADES";
        }

        /// <summary>TWS's duration of a period: seconds up to a day, then days, then years.</summary>
        private static string GetDuration(TimeSpan period)
        {
            // E.g. 90 minutes gives "5400 S"; a zero or negative span gives "1 S".
            if (period.TotalDays < 1)
            {
                return $"{Math.Max(1, (int)Math.Ceiling(period.TotalSeconds))} S";
            }
            // E.g. 36 hours gives "2 D"; 400 days gives 400/365 ≈ 1.1, rounded up to "2 Y".
            return period.TotalDays <= 365 ? $"{(int)Math.Ceiling(period.TotalDays)} D" : $"{(int)Math.Ceiling(period.TotalDays / 365)} Y";
        }

        /// <summary>TWS's bar size, e.g. "1 min", "5 mins", "1 hour", "1 day".</summary>
        private static string GetBarSize(DataSeriesType type, int value)
        {
            // E.g. (Minute, 5) gives "5 mins"; Day, Week and Month bars work only with value 1, so
            // (Day, 2) throws.
            return (type, value) switch
            {
                (DataSeriesType.Second, _) => $"{value} secs",
                (DataSeriesType.Minute, 1) => "1 min",
                (DataSeriesType.Minute, _) => $"{value} mins",
                (DataSeriesType.Hour, 1) => "1 hour",
                (DataSeriesType.Hour, _) => $"{value} hours",
                (DataSeriesType.Day, 1) => "1 day",
                (DataSeriesType.Week, 1) => "1 week",
                (DataSeriesType.Month, 1) => "1 month",
                _ => throw new NotSupportedException($"Interactive Brokers: no {value} {type} bars")
            };
        }

        #endregion
    }
}
