/*
 * Serves as the shared base of the data-provider clients: it holds connection settings, event
 * delegates, sub-accounts and per-type caches, and leaves configuring, connecting, instruments,
 * history, depth and orders to derived classes through abstract members. Live candle subscriptions
 * are counted per symbol and exchange: the first callback for a key opens a trades websocket
 * through ConnectToTradesWebSocket and stores its Guid, later callbacks join the same list, and
 * the last unsubscribe closes that socket by Guid. Positions reported through PositionChanged are
 * filed into sub-accounts by KeepReportedPosition, wired in the constructor, and UpdateLive raises
 * PositionChanged with unrealized figures from incoming candles. Last prices are cached per
 * symbol, split into future and spot, and the order-sizing helpers read them through GetOrderPrice
 * when an order has no price of its own for its type. lockRepoObject guards both the sub-account
 * writes and the shared live callback lists.
 */
using System.Collections.Concurrent;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Chart.Interfaces;
using Quasania.Core.Classes;
using Quasania.Core.Enums;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Binance.Websockets;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.DB.Converters;
using Quasania.DB.DAL.Repositories.Instruments;
using Quasania.Model.Const;
using Quasania.Model.Model;
using Order = Quasania.Core.Market.Order;
using Position = Quasania.Core.Market.Position;
using Quasania.Core.DataProviders.Bybit.Models.Classes;

namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// Each derived provider supplies the abstract members, including its own websocket creation
    /// and closing; the virtual members give defaults it may override.
    /// </summary>
    public abstract class CommonClient : IDataProviderClient
    {
        #region Constants

        protected const string APIHeader = "X-BAPI-API-KEY";
        protected const string SecretHeader = "X-BAPI-SIGN";
        protected const string RecWindowHeader = "X-BAPI-RECV-WINDOW";
        protected const string ReferenceHeader = "Referer";
        protected const string TimestampHeader = "X-BAPI-TIMESTAMP";

        #endregion Constants

        #region Private fields

        private TimeSpan timestampOffset;

        #endregion Private fields

        #region Protected fields

        protected string _apiKey;
        protected string _secretKey;
        protected int _recWindow;
        protected IAPIProcessor _apiProcessor;
        protected int _defaultReceiveWindow;
        private bool _isTestMode;
        private string _token;
        private string _message;
        private string _serverName;
        protected RequestClient _requestClient;
        private int _connectionid;

        /// <summary>
        /// Starts with one sub-account under ModelConstants.DEFAULT_SUBACCOUNT, so
        /// KeepReportedPosition has a last-resort target before a derived client adds its own;
        /// setting SubAccounts to an empty dictionary leaves reported positions with nowhere to go.
        /// </summary>
        protected Dictionary<string, SubAccount> _SubAccounts = new Dictionary<string, SubAccount>()
        {
            {ModelConstants.DEFAULT_SUBACCOUNT, new SubAccount(){Name=ModelConstants.DEFAULT_SUBACCOUNT}}
        };

        /// <summary>
        /// These delegates sit behind settable properties rather than events, so a caller assigning
        /// with = replaces any handler already there, while += on the property combines with it.
        /// </summary>
        private EventHandler<IResponse> _orderStatusChanged;
        private EventHandler<string> _orderRemoved;
        private EventHandler<IResponse> _accountChanged;
        private EventHandler<IResponse> _positionChanged;
        private EventHandler<IResponse> _assetChanged;
        private EventHandler<IResponse> _webSocketConnectionStatusChanged;
        private Action<int, int, string, Exception> _error;

        /// <summary>
        /// Not created here; UpdateLive reads _positionCollection by symbol, so a derived client
        /// has to assign it before live candles arrive, otherwise the null access is caught there
        /// and no event is raised.
        /// </summary>
        protected Dictionary<string, Order> _orderCollection;
        protected Dictionary<string, Position> _positionCollection;

        [Obsolete("This variable is deprecated. Use SubAccounts instead.")]
        protected Dictionary<string, Asset> _assetCollection;

        protected UserDataFuturesWebSocketMessages _userDataWebSocketFutMessages;
        protected UserDataSpotWebSocketMessages _userDataWebSocketSpotMessages;
        protected UserDataMarginWebSocketMessages _userDataWebSocketMarginMessages;

        /// <summary>
        /// The quantity types the client sizes an order by, the first the default of a new order;
        /// Quantity unless the client names its own.
        /// </summary>
        private List<QntType> _qntTypes = new List<QntType>() { QntType.Quantity };
        private ITradingOptions _tradingOptions = new CommonTradingOptions();

        /// <summary>
        /// Protected so derived depth subscriptions can keep their socket Guid and callback list
        /// per key, in the same shape as the live maps below.
        /// </summary>
        protected readonly ConcurrentDictionary<string, Guid> _depthFuturesSubscriptions = new ConcurrentDictionary<string, Guid>();
        protected readonly ConcurrentDictionary<string, Guid> _depthSpotSubscriptions = new ConcurrentDictionary<string, Guid>();

        protected readonly ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> _depthFuturesCallbacks = new ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>>();
        protected readonly ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> _depthSpotCallbacks = new ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>>();

        /// <summary>
        /// Live candle bookkeeping, one trio per market: the Guid of the open trades socket per
        /// Symbol_Exchange key, the callbacks that socket feeds per key, and each callback's
        /// request so the subscriptions can be replayed after UnsubcribeMarketDataWebSockets.
        /// </summary>
        private readonly ConcurrentDictionary<string, Guid> k_liveFuturesRequests = new ConcurrentDictionary<string, Guid>();
        private readonly ConcurrentDictionary<string, List<Action<string, IEnumerable<ICandle>>>> k_futuresLiveCallbacks = new ConcurrentDictionary<string, List<Action<string, IEnumerable<ICandle>>>>();
        /// <summary>
        /// Not readonly because UnsubcribeMarketDataWebSockets assigns a rebuilt copy back to it.
        /// </summary>
        private ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest> _futuresLiveRequests = new ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest>();

        private readonly ConcurrentDictionary<string, Guid> k_liveSpotRequests = new ConcurrentDictionary<string, Guid>();
        private readonly ConcurrentDictionary<string, List<Action<string, IEnumerable<ICandle>>>> k_spotLiveCallbacks = new ConcurrentDictionary<string, List<Action<string, IEnumerable<ICandle>>>>();
        private ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest> _liveSpotRequests = new ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest>();

        private readonly ConcurrentDictionary<string, Guid> k_liveMarginRequests = new ConcurrentDictionary<string, Guid>();
        private readonly ConcurrentDictionary<string, List<Action<string, IEnumerable<ICandle>>>> k_marginLiveCallbacks = new ConcurrentDictionary<string, List<Action<string, IEnumerable<ICandle>>>>();
        /// <summary>
        /// Not readonly for the same reason as the futures map: UnsubcribeMarketDataWebSockets
        /// assigns it a rebuilt copy.
        /// </summary>
        private ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest> _marginLiveRequests = new ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest>();
        /// <summary>
        /// Last prices keyed by symbol alone, written by SetLastPrice and read by GetLastPrice and
        /// GetOrderPrice.
        /// </summary>
        protected ConcurrentDictionary<string, double> _futureLastPrices = new ConcurrentDictionary<string, double>();
        protected ConcurrentDictionary<string, double> _spotLastPrices = new ConcurrentDictionary<string, double>();

        /// <summary>
        /// Guards the sub-account changes in KeepReportedPosition and additions to a shared live
        /// callback list in SubscribeToLive.
        /// </summary>
        protected object lockRepoObject = new object();
        protected object _depthLock = new object();

        #endregion Protected fields

        /// <summary>
        /// The client keeps the positions it reports in its sub-accounts, which the Account tab lists.
        /// </summary>
        protected CommonClient()
        {
            // Set as the initial PositionChanged value; assigning PositionChanged later with =
            // drops it, while += keeps it and adds the new handler.
            _positionChanged = KeepReportedPosition;
        }

        #region Properties

        public bool IsTestMode
        {
            get { return _isTestMode; }
            set { _isTestMode = value; }
        }

        public string Token
        {
            get { return _token; }
            set { _token = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; }
        }

        public int ConnectionId
        {
            get { return _connectionid; }
            set { _connectionid = value; }
        }

        public EventHandler<IResponse> OrderStatusChanged
        {
            get { return _orderStatusChanged; }
            set { _orderStatusChanged = value; }
        }

        public EventHandler<string> OrderRemoved
        {
            get { return _orderRemoved; }
            set { _orderRemoved = value; }
        }

        public EventHandler<IResponse> AccountChanged
        {
            get { return _accountChanged; }
            set { _accountChanged = value; }
        }

        public EventHandler<IResponse> PositionChanged
        {
            get { return _positionChanged; }
            set { _positionChanged = value; }
        }

        public EventHandler<IResponse> AssetChanged
        {
            get { return _assetChanged; }
            set { _assetChanged = value; }
        }

        public EventHandler<IResponse> WebSocketConnectionStatusChanged
        {
            get { return _webSocketConnectionStatusChanged; }
            set { _webSocketConnectionStatusChanged = value; }
        }

        public event Action<int, int, string, Exception> Error
        {
            add { _error += value; }
            remove { _error -= value; }
        }

        public Dictionary<string, SubAccount> SubAccounts
        {
            get { return _SubAccounts; }
            set { _SubAccounts = value; }
        }

        public List<QntType> QntTypes
        {
            get { return _qntTypes; }
            set { _qntTypes = value; }
        }

        public ITradingOptions TradingOptions
        {
            get { return _tradingOptions; }
            set { _tradingOptions = value; }
        }

        /// <summary>
        /// Private access is assumed whenever an API key is set, whatever the secret key holds.
        /// </summary>
        public virtual bool IsPrivate => !string.IsNullOrEmpty(_apiKey);

        public TimeSpan TimestampOffset
        {
            get { return timestampOffset; }
            set { timestampOffset = value; }
        }

        public virtual bool IsDataApiSupported => true;

        #endregion Properties

        #region Public Methods

        public abstract void Configure(ClientConfiguration clientConfiguration);

        public abstract Task<bool> Connect(IRequest request);

        public abstract Task<bool> InitAccount();

       public virtual ITradingOptions CreateTradingOptions()
        {
            // Returns a fresh default object on each call; the TradingOptions property starts with
            // its own separate instance.
            return new CommonTradingOptions();
        }

        public virtual string[] GetSupportedTypes()
        {
            // Only SPOT and FUTURE by default, though the live subscription maps also handle
            // MARGIN and any other type.
            return new[] { Quasania.Model.Const.InstrumentType.SPOT, Quasania.Model.Const.InstrumentType.FUTURE };
        }

        public virtual string GetOrderId(Instrument instrument = null)
        {
            // Builds IdConverter.CLORDID, an underscore and the first 7 characters of a new Guid's
            // string form; a Guid starting 3f2a9c1b gives the suffix 3f2a9c1. The base version
            // ignores instrument.
            return $"{IdConverter.CLORDID}_{Guid.NewGuid().ToString().Substring(0, 7)}";
        }

        public virtual Task<double> GetLeverage(Instrument instrument)
        {
            // The base client reports leverage 1 and accepts any change without contacting the
            // provider.
            return Task.FromResult(1.0d);
        }

        public virtual Task<bool> ChangeInitialLeverage(Instrument instrument, double leverage)
        {
            return Task.FromResult(true);
        }

        public virtual async Task InitTradingOptions(Instrument instrument, ITradingOptions tradingOptions)
        {
            #region Leverage

            // The leverage is truncated by the int cast, so 2.9 becomes 2. tradingOptions must be
            // a CommonTradingOptions or derived from it: for any other type the as-cast yields
            // null and the assignment throws NullReferenceException.
            var leverage = await GetLeverage(instrument);

            (tradingOptions as CommonTradingOptions).Leverage = (int)leverage;

            #endregion
        }

        public abstract Task<IResponse> GetInstruments(IRequest request);

        public abstract Task<IResponse> GetTickers(IRequest request);

        public abstract Task<IResponse> GetHistoricalData(IRequest request);

        public virtual IRequest GetLiveDataRequest(DataSeriesParams dataSeriesParams)
        {
            // A null instrument gives a null request, which SubscribeToLive and
            // UnSubscribeFromLive then skip, because null fails their LiveDataRequest type test.
            if (dataSeriesParams.Instrument == null)
            {
                return null;
            }

            return new LiveDataRequest()
            {
                Instrument = dataSeriesParams.Instrument
            };
        }

        public virtual void SubscribeToLive(IRequest request, Action<string, IEnumerable<ICandle>> liveCallback)
        {
            // Requests of any other type are ignored without error.
            if (request is LiveDataRequest liveDataRequest)
            {
                var type = liveDataRequest.Instrument.Type.ToUpper();
                // Called on every subscription, before checking whether a socket for the key is
                // already open.
                CreateWebSocketClient();

                ConcurrentDictionary<string, Guid> liveRequests = new ConcurrentDictionary<string, Guid>();
                ConcurrentDictionary<string, List<Action<string, IEnumerable<ICandle>>>> liveCallbacks = new ConcurrentDictionary<string, List<Action<string, IEnumerable<ICandle>>>>();
                ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest> liveRequestsList = new ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest>();
                if (type.ToUpper() == InstrumentType.FUTURE)
                {
                    liveRequests = k_liveFuturesRequests;
                    liveCallbacks = k_futuresLiveCallbacks;
                    liveRequestsList = _futuresLiveRequests;
                }
                else if (type.ToUpper() == InstrumentType.MARGIN)
                {
                    liveRequests = k_liveMarginRequests;
                    liveCallbacks = k_marginLiveCallbacks;
                    liveRequestsList = _marginLiveRequests;
                }
                else
                {
                    // SPOT, and the types a provider stores of its own (CASH, STOCK, INDEX, ...),
                    // are kept with spot.
                    liveRequests = k_liveSpotRequests;
                    liveCallbacks = k_spotLiveCallbacks;
                    liveRequestsList = _liveSpotRequests;
                }

                // A callback maps to one request only: TryAdd leaves an existing entry, so a
                // callback subscribed to two instruments keeps the first request for replay.
                liveRequestsList.TryAdd(liveCallback, request);

                // The key is symbol and exchange joined by an underscore, so ABC on exchange X
                // gives ABC_X; instruments of different market types with the same key live in
                // separate maps and don't collide.
                string key = liveDataRequest.Instrument.Symbol + "_" + liveDataRequest.Instrument.Exchange;

                if (!liveRequests.ContainsKey(key))
                {

                    // The same list instance is stored in liveCallbacks and handed to
                    // ConnectToTradesWebSocket, so callbacks added later for this key go into the
                    // list the socket was given.
                    List<Action<string, IEnumerable<ICandle>>> liveActions = [liveCallback];

                    liveCallbacks.TryAdd(key, liveActions);

                    LogController.Print("Subscribe live got for " + key, true);

                    var guid = ConnectToTradesWebSocket(liveDataRequest.Instrument, liveActions);
                    // The Guid is stored only after the connect call returns; UnSubscribeFromLive
                    // needs it to close the socket.
                    liveRequests.TryAdd(key, guid);
                }
                else //We already had a live subscription, we only add the callback
                {
                    if (liveCallbacks.TryGetValue(key, out List<Action<string, IEnumerable<ICandle>>> callbacks))
                    {
                        // The lock and Contains check keep the same callback from being added
                        // twice to a shared list.
                        lock (lockRepoObject)
                        {
                            if (!callbacks.Contains(liveCallback))
                            {
                                callbacks.Add(liveCallback);
                                LogController.Print("Subscribing to live " + key, true);
                            }
                        }
                    }
                }
            }
        }

        public virtual void UnSubscribeFromLive(IRequest request, Action<string, IEnumerable<ICandle>> klineCallback)
        {
            if (request is LiveDataRequest liveDataRequest)
            {
                var type = liveDataRequest.Instrument.Type.ToUpper();
                ConcurrentDictionary<string, Guid> liveRequests = new ConcurrentDictionary<string, Guid>();
                ConcurrentDictionary<string, List<Action<string, IEnumerable<ICandle>>>> liveCallbacks = new ConcurrentDictionary<string, List<Action<string, IEnumerable<ICandle>>>>();
                ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest> liveRequestsList = new ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest>();
                // The same collections as SubscribeToLive: FUTURE, MARGIN, and spot for any other
                // type.
                if (type.ToUpper() == InstrumentType.FUTURE)
                {
                    liveRequests = k_liveFuturesRequests;
                    liveCallbacks = k_futuresLiveCallbacks;
                    liveRequestsList = _futuresLiveRequests;
                }
                else if (type.ToUpper() == InstrumentType.MARGIN)
                {
                    liveRequests = k_liveMarginRequests;
                    liveCallbacks = k_marginLiveCallbacks;
                    liveRequestsList = _marginLiveRequests;
                }
                else
                {
                    liveRequests = k_liveSpotRequests;
                    liveCallbacks = k_spotLiveCallbacks;
                    liveRequestsList = _liveSpotRequests;
                }

                string key = liveDataRequest.Instrument.Symbol + "_" + liveDataRequest.Instrument.Exchange;

                // Nothing happens for an unknown key or for a callback not in its list; in both
                // cases liveRequestsList keeps the callback's entry.
                if (liveCallbacks.ContainsKey(liveDataRequest.Instrument.Symbol + "_" + liveDataRequest.Instrument.Exchange))
                {
                    if (liveCallbacks.TryGetValue(key, out List<Action<string, IEnumerable<ICandle>>> callbacks))
                    {
                        if (callbacks.Contains(klineCallback) == false)
                        {
                            return;
                        }

                        // The replay entry is removed first, so once this call completes
                        // SubcribeMarketDataWebSockets no longer restores the callback.
                        liveRequestsList.TryRemove(klineCallback, out IRequest rq);

                        // With two chart callbacks on ABC_X, the first unsubscribe only drops it
                        // from the list and the socket stays open; the second reaches the else
                        // branch, removes the key and closes the socket by its Guid.
                        if (callbacks.Count > 1)  // > 1 callbacks we only remove the callback
                        {
                            callbacks.Remove(klineCallback);
                            LogController.Print("Unsubscribing from live...", true);
                            return;
                        }
                        else //callbacks = 1, remove live subscription
                        {
                            if (liveCallbacks.TryRemove(key, out List<Action<string, IEnumerable<ICandle>>> v))
                            {
                                v.Remove(klineCallback);

                                if (liveRequests.ContainsKey(key))
                                {
                                    // Without a stored Guid the callback list is still dropped,
                                    // but no socket is closed.
                                    liveRequests.TryRemove(key, out Guid guid);

                                    CloseWebSocketInstance(guid);
                                    LogController.Print("Client: Unsubscribing from live " + key, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each UnSubscribeFromLive call removes its callback from the live request map, so the map
        /// is copied first, the copy iterated, and then assigned back, keeping every request for
        /// SubcribeMarketDataWebSockets. Only futures and margin are handled here; spot live
        /// subscriptions stay open.
        /// </summary>
        public void UnsubcribeMarketDataWebSockets()
        {
            //Futures Live
            ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest> LiveRequests = new ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest>();
            foreach (var liveRequest in _futuresLiveRequests)
            {
                LiveRequests.TryAdd(liveRequest.Key, liveRequest.Value);
            }
            foreach (var liveReq in LiveRequests)
            {
                UnSubscribeFromLive(liveReq.Value, liveReq.Key);
            }
            // Restores the futures requests that the loop just removed from the live map.
            _futuresLiveRequests = LiveRequests;

            //Margin Live
            LiveRequests = new ConcurrentDictionary<Action<string, IEnumerable<ICandle>>, IRequest>();
            foreach (var liveRequest in _marginLiveRequests)
            {
                LiveRequests.TryAdd(liveRequest.Key, liveRequest.Value);
            }
            foreach (var liveReq in LiveRequests)
            {
                UnSubscribeFromLive(liveReq.Value, liveReq.Key);
            }
            _marginLiveRequests = LiveRequests;

        }

        /// <summary>
        /// Replays the requests kept by UnsubcribeMarketDataWebSockets; each callback is already a
        /// key in its request map, so SubscribeToLive's TryAdd there changes nothing, while the
        /// socket and callback list for each key are rebuilt.
        /// </summary>
        public void SubcribeMarketDataWebSockets()
        {
            //futures live
            foreach (var liveRequest in _futuresLiveRequests)
            {
                SubscribeToLive(liveRequest.Value, liveRequest.Key);
            }

            //margin live
            foreach (var liveRequest in _marginLiveRequests)
            {
                SubscribeToLive(liveRequest.Value, liveRequest.Key);
            }
        }

        public abstract void SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> callback);

        public abstract void UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult, int?> callback);

        public abstract Task SubmitOrder(IRequest request);

        public abstract Task CancelOrder(IRequest request);

        public abstract Task ChangeOrder(IRequest request);

        public abstract void Disconnect();

        /// <summary>
        /// The returned Guid is what UnSubscribeFromLive later passes to CloseWebSocketInstance
        /// when the last callback for the key leaves.
        /// </summary>
        protected abstract Guid ConnectToTradesWebSocket(Instrument instrument,
            List<Action<string, IEnumerable<ICandle>>> liveCallbackList);

        #endregion Public Methods

        #region Abstract

        protected abstract object GetProviderMarketType(string marketType);

        protected abstract void CreateWebSocketClient();

        protected abstract void CloseWebSocketInstance(Guid guid);

        #endregion

        #region Protected Methods

        public abstract IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate, DateTime endDate);

        public abstract IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams);

        protected async Task<Instrument> GetNativeInstrument(string symbol, string type)
        {
            // The shared semaphore serializes database access; Release in finally frees it even
            // when the query throws.
            await Session.DbSemaphoreSlim.WaitAsync();
            try
            {
                using (var quasaniaContext = Session.Instance.DbContextFactory.GetContext())
                {
                    var repo = new InstrumentRepository(quasaniaContext);

                    // Matches ConnectionId and symbol exactly and the type case-insensitively; the
                    // first match is taken if several rows fit.
                    var inst = repo.FindBy(x => x.ConnectionId == ConnectionId && x.Symbol == symbol && x.Type.ToUpper() == type.ToUpper()).FirstOrDefault();

                    if (inst == null)
                    {
                        // A miss is logged and null returned; building the log text looks the
                        // connection up again by ConnectionId.
                        LogController.Print(
                       $"Instrument not found for symbol [{symbol}] and connection {Session.Instance.GetConnection(ConnectionId).Name}", true);

                    }
                    return inst;
                }
            }
            finally
            {
                Session.DbSemaphoreSlim.Release(1);
            }
        }

        /// <summary>
        /// Keeps a position reported through PositionChanged in the sub-account that holds its
        /// symbol, else in the one it names, else in the first; a position of quantity 0 is removed.
        /// </summary>
        protected void KeepReportedPosition(object sender, IResponse response)
        {
            // Returns unless the response is a PositionChangedResponse carrying a Position whose
            // Instrument is set; any other response passed through PositionChanged is ignored.
            if ((response as PositionChangedResponse)?.Position is not { Instrument: not null } position)
            {
                return;
            }

            var symbol = position.Instrument.Symbol;
            // The same lock SubscribeToLive takes, so sub-account updates raised from different
            // sockets run one at a time.
            lock (lockRepoObject)
            {
                // For example, a position in ETH naming sub-account B, while A already holds ETH,
                // is kept in A; with no holder and no B it goes to the first sub-account the
                // dictionary enumerates, by default the DEFAULT_SUBACCOUNT one.
                var subAccount = _SubAccounts.Values.FirstOrDefault(a => a.ContainsPosition(symbol))
                    ?? _SubAccounts.Values.FirstOrDefault(a => a.Name == position.SubAccount)
                    ?? _SubAccounts.Values.FirstOrDefault();
                if (position.Quantity == 0)
                {
                    // A zero quantity removes the symbol even from a sub-account chosen only by
                    // fallback; with no sub-accounts at all nothing happens.
                    subAccount?.RemovePosition(symbol);
                }
                else if (subAccount != null)
                {
                    subAccount.AddPosition(position);
                }
            }
        }

        protected void UpdateLive(string symbol, IEnumerable<ICandle> ticks)
        {
            // Any exception, including a null _positionCollection, is swallowed, and events raised
            // before it stay raised. AccountChanged still fires for a symbol without a position,
            // carrying the sum of unrealized over all positions.
            try
            {
                // Update unrealized
                if (_positionCollection.ContainsKey(symbol))
                {
                    foreach (var tick in ticks)
                    {
                        var p = _positionCollection[symbol];

                        // The sign is +1 when MarketPosition casts to 0, else -1: quantity 2,
                        // entry 100 and close 105 give 10 at 0 and -10 otherwise. Each tick
                        // overwrites the value, so the last candle's close decides what is stored.
                        p.Unrealized = p.Quantity * ((int)p.MarketPosition == 0 ? 1 : -1) * (tick.C - p.AverageEntryPrice);

                        // Raised once per tick; with the constructor's default this reaches
                        // KeepReportedPosition, which re-files the same position object.
                        PositionChanged?.Invoke(this, new PositionChangedResponse()
                        {
                            Position = p
                        });
                    }
                }

                // Update account based on positions
                AccountChanged?.Invoke(this, new AccountChangedResponse()
                {
                    Unrealized = _positionCollection.Sum(x => x.Value.Unrealized)
                });
            }
            catch
            {
                //ignored
            }
        }

        protected double GetTickSize(InstrumentInfo symbol)
        {
            var tickSize = 0d;
            // Returns 0 when PriceFilter is null or TickSize doesn't parse; parsing uses the
            // invariant culture, so "0.01" gives 0.01 whatever the machine's locale.
            if (symbol.PriceFilter != null
                && double.TryParse(symbol.PriceFilter.TickSize, NumberStyles.Any, CultureInfo.InvariantCulture, out var num))
            {
                tickSize = num;
            }

            return tickSize;
        }

        protected async Task<Instrument> TryCreateInstrument(string symbol, string type)
        {
            try
            {
                // Only a ConnectionBase can create the instrument; any other connection or any
                // exception gives null.
                IConnection connection = Session.Instance.GetConnection(ConnectionId);
                if (connection is ConnectionBase connectionBase)
                {
                    return await connectionBase.CreateInstrument(symbol, type);
                }
            }
            catch
            {
                // ignored
            }

            return null;
        }

        public virtual double GetOrderPrice(Order order, double? lastPrice = null)
        {
            var instrumentType = order.Instrument.Type;
            double price = 0;

            // Limit and Market orders both take LimitPrice, and Stop takes StopPrice, without
            // reading lastPrice; lastPrice and the cache are used only for other order types.
            if (order.OrderType == OrderType.Limit || order.OrderType == OrderType.Market)
            {
                price = order.LimitPrice;
            }
            else if (order.OrderType == OrderType.Stop)
            {
                price = order.StopPrice;
            }
            else if (lastPrice == null)
            {
                // Futures are looked up with the future prices, every other type with the spot
                // prices, as SetLastPrice keeps them.
                if (instrumentType.ToUpper() != DataTypeConverter.FutureChar
                    && !_spotLastPrices.TryGetValue(order.Instrument.Symbol, out price))
                {
                    // A symbol missing from the spot cache throws here for every non-future type.
                    throw new Exception("Could not get last spot price for " + order.Instrument.Symbol);
                }

                if (instrumentType.ToUpper() == DataTypeConverter.FutureChar
                    && !_futureLastPrices.TryGetValue(order.Instrument.Symbol, out price))
                {
                    throw new Exception("Could not get last future price for " + order.Instrument.Symbol);
                }

                // A cached 0 counts as missing, so a symbol stored with price 0 still throws.
                if (price == 0)
                {
                    throw new Exception("Could not get last price for " + instrumentType.ToUpper() + order.Instrument.Symbol);
                }
            }
            else
            {
                // A caller-supplied lastPrice is used as given, even when it is 0.
                price = (double)lastPrice;
            }

            return price;
        }

        /// <summary>
        /// Returns 0 when no price has been cached for the symbol. FUTURE reads the future prices,
        /// every other type the spot prices.
        /// </summary>
        public virtual double GetLastPrice(Instrument instrument)
        {
            // Types are compared upper-cased, so an instrument typed "future" also reads the
            // future cache.
            if (instrument.Type.ToUpper() != InstrumentType.FUTURE && _spotLastPrices.TryGetValue(instrument.Symbol, out double spotPrice))
            {
                return spotPrice;
            }

            if (instrument.Type.ToUpper() == InstrumentType.FUTURE && _futureLastPrices.TryGetValue(instrument.Symbol, out double futPrice))
            {
                return futPrice;
            }

            return 0;
        }

        /// <summary>
        /// Caches last price by symbol only, so the same symbol on different exchanges shares one
        /// entry per type: FUTURE with the future prices, every other type with the spot prices.
        /// </summary>
        public virtual void SetLastPrice(Instrument instrument, double lastprice)
        {
            // The two tests are complementary, so each call writes exactly one cache and replaces
            // any earlier price for the symbol.
            if (instrument.Type.ToUpper() != Quasania.Model.Const.InstrumentType.FUTURE)
            {
                _spotLastPrices.AddOrUpdate(instrument.Symbol, lastprice, (k, v) => lastprice);
            }
            if (instrument.Type.ToUpper() == Quasania.Model.Const.InstrumentType.FUTURE)
            {
                _futureLastPrices.AddOrUpdate(instrument.Symbol, lastprice, (k, v) => lastprice);
            }
        }

        public virtual double GetQuoteValue(Order order, string instrumentType)
        {
            // May throw from GetOrderPrice when no price is cached; instrumentType is not read.
            var price = GetOrderPrice(order);

            if (order.Instrument.MinLotSize != null && order.Instrument.MinLotSize != 0)
            {
                // With QuoteQuantity 100, price 30 and lot 1 the quotient is 3.33; if rounding
                // yields 4, then 4 * 30 = 120 exceeds 100 and one lot is taken off for 3, while a
                // result of 3 is kept.
                var checkQuote = order.QuoteQuantity / price;


                double val = MathHelper.RoundToMinLotSize(checkQuote, order.Instrument.MinLotSize ?? 0);
                if (val* price > order.QuoteQuantity) 
                {
                    val -= order.Instrument.MinLotSize ?? 0;
                }
                return val;
            }
            else
            {
                // Without a lot size the plain quotient is returned; a price of 0 gives positive
                // infinity for a positive QuoteQuantity.
                return order.QuoteQuantity / price;
            }
        }

        /// <summary>
        /// Divides QuoteQuantity by price and caps the rounded quantity with the same check, val
        /// * price &gt; QuoteQuantity.
        /// </summary>
        protected double GetBaseValue(Order order, string instrumentType)
        {
            // Same steps as GetQuoteValue; instrumentType is not read here either.
            var price = GetOrderPrice(order);

            if (order.Instrument.MinLotSize != null && (order.Instrument.MinLotSize != 0))
            {
                var checkBase = order.QuoteQuantity / price;

                double val = MathHelper.RoundToMinLotSize(checkBase, order.Instrument.MinLotSize ?? 0);
                if (val* price > order.QuoteQuantity)
                {
                    val -= order.Instrument.MinLotSize ?? 0;
                }
                return val;
            }
            else
            {
                return order.QuoteQuantity / price;
            }
        }

        /// <summary>
        /// Rounds Quantity * price to the lot size; without a lot size it is Quantity * price.
        /// </summary>
        protected double GetQuoteFromBaseValue(Order order, string instrumentType)
        {
            var price = GetOrderPrice(order);

            if (order.Instrument.MinLotSize != null && order.Instrument.MinLotSize != 0)
            {
                // With Quantity 2, price 10.3 and lot 1 the product is 20.6; a rounded 21 exceeds
                // it and drops to 20, a rounded 20 stays. The check compares with the exact
                // product, not with QuoteQuantity.
                var checkBase = order.Quantity * price;

                double val = MathHelper.RoundToMinLotSize(checkBase, order.Instrument.MinLotSize ?? 0);
                if (val > checkBase)
                {
                    val -= order.Instrument.MinLotSize ?? 0;
                }
                return val;
            }
            else
            {
                return order.Quantity * price;
            }
        }

        protected double GetBaseFromQuoteValue(Order order, string instrumentType)
        {
            // Same computation as GetBaseValue: how much base QuoteQuantity buys at the order
            // price, rounded to the lot size.
            var price = GetOrderPrice(order);

            if (order.Instrument.MinLotSize != null && order.Instrument.MinLotSize != 0)
            {
                var checkBase = order.QuoteQuantity / price;

                double val = MathHelper.RoundToMinLotSize(checkBase, order.Instrument.MinLotSize ?? 0);
                if (val * price > order.QuoteQuantity)
                {
                    val -= order.Instrument.MinLotSize ?? 0;
                }
                return val;
            }
            else
            {
                return order.QuoteQuantity / price;
            }
        }

        #endregion

    }
}
