/*
 * Turns a playback's Live events into per-symbol candle callbacks. The playback constructor
 * attaches OnLive, which first records each symbol's last close and then calls that symbol's
 * callbacks. SubscribeToLive and UnSubscribeFromLive edit those same per-symbol lists and accept
 * the request that GetLiveDataRequest builds. One dictionary holds the subscriptions, and its
 * instance is also the lock for the last-price table, so OnLive, SetLastPrice and GetLastPrice
 * read and write prices under one lock. Connect and InitAccount report whether a playback is
 * attached, and TimestampOffset is passed on to a private request client.
 */
using System;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;
using Quasania.Chart.Interfaces;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Playback
{
    /// <summary>
    /// Serves a playback's replayed candles through the IDataProviderClient contract: live
    /// subscribers get the candles of their instrument's symbol as the playback raises them. The
    /// explicit interface members give the public members' values. Orders, depth and leverage are
    /// not served.
    /// </summary>
    public class PlaybackClient : IDataProviderClient
    {
        /// <summary>
        /// Only the constructor and the TimestampOffset setter touch this client; nothing else here
        /// sends requests through it.
        /// </summary>
        private RequestClient _client;
        private TimeSpan _timestampOffset;
        /// <summary>
        /// Setting this also pushes the offset into the request client, so the two stay in step.
        /// </summary>
        public TimeSpan TimestampOffset
        {
            get => _timestampOffset;
            set
            {
                _timestampOffset = value;
                // _client is created in the parameterless constructor, which the playback
                // constructor chains to, so this setter has a client on either construction path.
                _client.SetTimestampOffset(_timestampOffset);
            }
        }
        public bool IsTestMode { get; set; }
        public string Message { get; set; }
        public string ServerName { get; set; }
        public virtual bool IsDataApiSupported { get { return false; } }

        /// <summary>
        /// Builds the subscription table and the request client. Without a playback, Connect and
        /// InitAccount report false and no candles ever arrive, but subscribing still stores
        /// callbacks.
        /// </summary>
        public PlaybackClient()
        {
            IsTestMode = false;
          
            // This table must exist before the playback constructor attaches OnLive, because
            // OnLive locks on it and reads it.
            _subscriptions = new Dictionary<string, List<Action<string, IEnumerable<ICandle>>>>();
            _client = new RequestClient();
        }

        /// <summary>
        /// Feeds the live subscribers from the playback's replayed candles.
        /// </summary>
        public PlaybackClient(Playback playback) : this()
        {
            _playback = playback;
            // Nothing in this class detaches the handler, so OnLive keeps running for the life of
            // the playback, even after Disconnect.
            playback.Live += OnLive;
        }

        /// <summary>
        /// Stays null when the parameterless constructor is used; Connect tests it.
        /// </summary>
        private readonly Playback _playback;
        /// <summary>
        /// Last close per symbol. It is guarded by the _subscriptions lock, not by a lock of its
        /// own.
        /// </summary>
        private readonly Dictionary<string, double> _lastPrices = new Dictionary<string, double>();

        public Task<IResponse> FindInstruments(IRequest request)
        {
            // Callers get a completed task whose result is null, so they must treat null as no
            // instruments found.
            return Task.FromResult<IResponse>(null);
        }

        public async Task<IResponse> GetHistoricalData(IRequest request)
        {
            return null;
        }

        public Task<IResponse> TestConnection(IRequest request)
        {
            // Completes with a null response rather than a connection result.
            return Task.FromResult<IResponse>(null);
        }

        public async Task<IResponse> GetInstruments(IRequest request)
        {
            return null;
        }  



        /// <summary>
        /// Completes at once with no effect.
        /// </summary>
        public Task SubmitOrder(IRequest request)
        {
            return Task.CompletedTask;
        }

        public async Task CancelOrder(IRequest request)
        {
            throw new NotImplementedException();
        }

        public async Task ChangeOrder(IRequest request)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// These are delegate-typed properties rather than events, and no code in this class
        /// invokes them; whatever a caller assigns is simply stored.
        /// </summary>
        public EventHandler<IResponse> OrderStatusChanged { get; set; }
        public EventHandler<string> OrderRemoved { get; set; }
        public EventHandler<IResponse> PositionChanged { get; set; }
        public EventHandler<IResponse> AccountChanged { get; set; }
        public EventHandler<IResponse> WebSocketConnectionStatusChanged { get; set; }
        public bool IsPrivate { get; set; }
        public EventHandler<IResponse> AssetChanged { get; set; }
        /// <summary>
        /// Starts empty rather than null, so callers can enumerate it before any account setup.
        /// </summary>
        public Dictionary<string, SubAccount> SubAccounts { get; set; } = new Dictionary<string, SubAccount>();

        public List<QntType> QntTypes { get; set; } = new List<QntType>();
        public ITradingOptions TradingOptions { get; set; }

        /// <summary>
        /// Goes through the public setter, so interface callers also update the request client's
        /// offset.
        /// </summary>
        TimeSpan IDataProviderClient.TimestampOffset { get => TimestampOffset; set => TimestampOffset = value; }
        string IDataProviderClient.ServerName { get => ServerName; set => ServerName = value; }
        string IDataProviderClient.Message { get => Message; set => Message = value; }
        bool IDataProviderClient.IsTestMode { get => IsTestMode; set => IsTestMode = value; }
        /// <summary>
        /// Read-only through the interface, although the class lets callers set it.
        /// </summary>
        bool IDataProviderClient.IsPrivate => IsPrivate;
        bool IDataProviderClient.IsDataApiSupported => IsDataApiSupported;
        Dictionary<string, SubAccount> IDataProviderClient.SubAccounts { get => SubAccounts; set => SubAccounts = value; }
        List<QntType> IDataProviderClient.QntTypes { get => QntTypes; set => QntTypes = value; }
        ITradingOptions IDataProviderClient.TradingOptions { get => TradingOptions; set => TradingOptions = value; }
        EventHandler<IResponse> IDataProviderClient.OrderStatusChanged { get => OrderStatusChanged; set => OrderStatusChanged = value; }
        EventHandler<string> IDataProviderClient.OrderRemoved { get => OrderRemoved; set => OrderRemoved = value; }
        EventHandler<IResponse> IDataProviderClient.PositionChanged { get => PositionChanged; set => PositionChanged = value; }
        EventHandler<IResponse> IDataProviderClient.AccountChanged { get => AccountChanged; set => AccountChanged = value; }
        EventHandler<IResponse> IDataProviderClient.AssetChanged { get => AssetChanged; set => AssetChanged = value; }
        EventHandler<IResponse> IDataProviderClient.WebSocketConnectionStatusChanged { get => WebSocketConnectionStatusChanged; set => WebSocketConnectionStatusChanged = value; }

        /// <summary>
        /// Connected when the client serves a playback; nothing is opened.
        /// </summary>
        public Task<bool> Connect(IRequest request)
        {
            return Task.FromResult(_playback != null);
        }

      

        public void UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            throw new NotImplementedException();
        }

        public string GetOrderId(Instrument instrument)
        {
            // A fresh GUID on each call; the instrument is ignored, and repeated calls for the
            // same instrument return different ids.
            return Guid.NewGuid().ToString();
        }

  
        public Task<object> GetInstrument(IRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Keeps the callback under the symbol of the request's instrument (a LiveDataRequest).
        /// </summary>
        public void SubscribeToLive(IRequest request, Action<string, IEnumerable<ICandle>> callback)
        {
            // Requests of any other type are ignored, and no callback is stored for them.
            if (request is LiveDataRequest liveDataRequest)
            {
                lock (_subscriptions)
                {
                    // Keyed by symbol alone, so two instruments with the same symbol share one
                    // callback list and both get each other's candles.
                    if (!_subscriptions.TryGetValue(liveDataRequest.Instrument.Symbol, out var list))
                    {
                        _subscriptions[liveDataRequest.Instrument.Symbol] = list = new List<Action<string, IEnumerable<ICandle>>>();
                    }
                    // Delegates compare by method and target, so subscribing the same handler
                    // twice keeps a single entry, and it runs once per batch.
                    if (!list.Contains(callback))
                    {
                        list.Add(callback);
                    }
                }
            }
        }
        /// <summary>
        /// Maps each symbol to its callbacks in subscription order. Its instance also serves as the
        /// lock for _lastPrices.
        /// </summary>
        private readonly Dictionary<string, List<Action<string, IEnumerable<ICandle>>>> _subscriptions;
      
        /// <summary>
        /// Runs the symbol's callbacks in turn on the playback's thread, so each gets the candles
        /// in the order they are replayed; the last close becomes the symbol's last price. The
        /// list is copied under the lock, so a callback may subscribe or unsubscribe.
        /// </summary>
        private void OnLive(object sender, PlaybackEventArgs e)
        {
            List<Action<string, IEnumerable<ICandle>>> actions;
            lock (_subscriptions)
            {
                // Each candle overwrites the one before it, so only the batch's last close is
                // kept. For example, closes 10, 11 and 12 leave 12. An empty batch leaves the
                // stored price unchanged.
                foreach (var candle in e.Ticks)
                {
                    _lastPrices[e.Symbol] = candle.C;
                }
                // Prices are recorded before this check, so symbols without subscribers still get
                // a last price.
                if (!_subscriptions.TryGetValue(e.Symbol, out var list))
                {
                    return;
                }
                actions = list.ToList();
            }
            foreach (var action in actions)
            {
                // Callbacks run outside the lock, so a slow callback doesn't hold up subscribing
                // or price reads. A callback that throws skips the remaining callbacks for this
                // batch, and the exception propagates to the code raising Live.
                action(e.Symbol, e.Ticks);
            }
        }

        public void UnSubscribeFromLive(IRequest request, Action<string, IEnumerable<ICandle>> callback)
        {
            if (request is LiveDataRequest liveDataRequest)
            {
                lock (_subscriptions)
                {
                    // If the symbol has no list, or no request matches, nothing happens.
                    if (_subscriptions.TryGetValue(liveDataRequest.Instrument.Symbol, out var list))
                    {
                        // Removing a callback that isn't in the list does nothing. An emptied list
                        // stays in the dictionary under its symbol.
                        list.Remove(callback);
                    }
                }
            }
        }

        public void SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            throw new NotImplementedException();
        }

        public void Disconnect()
        {
            // Only subscriptions are dropped. Recorded last prices remain, and OnLive stays
            // attached, so prices keep updating after this call.
            lock (_subscriptions)
            {
                _subscriptions.Clear();
            }
        }

        public Task<bool> SubscribeToOrderRouting(IRequest request)
        {
            throw new NotImplementedException();
        }

        public IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate, DateTime endDate)
        {
            throw new NotImplementedException();
        }

        public IRequest GetLiveDataRequest(DataSeriesParams dataSeriesParams)
        {
            // Carries only the instrument. This is the request type that SubscribeToLive and
            // UnSubscribeFromLive act on; it ignores the other series parameters.
            return new LiveDataRequest { Instrument = dataSeriesParams.Instrument };
        }

        /// <summary>
        /// Mirrors Connect, so account setup succeeds when the client serves a playback.
        /// </summary>
        public Task<bool> InitAccount()
        {
            return Connect(null);
        }

        public Task<IResponse> GetTickers(IRequest request)
        {
            throw new NotImplementedException();
        }

        public void SubscribeToDepth(IRequest request, Action<string, IEnumerable<IPriceLevel>> callback)
        {
            throw new NotImplementedException();
        }

        public void UnSubscribeFromDepth(IRequest request, Action<string, IEnumerable<IPriceLevel>> callback)
        {
            throw new NotImplementedException();
        }

        public IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            throw new NotImplementedException();
        }

        public void SubscribeToDepth(IRequest request, Action<string, OrderBookResult> callback)
        {
            throw new NotImplementedException();
        }

        public void UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult> callback)
        {
            throw new NotImplementedException();
        }

        public void Configure(ClientConfiguration clientConfiguration)
        {
            throw new NotImplementedException();
        }

        public string[] GetSupportedTypes()
        {
            throw new NotImplementedException();
        }

        public ITradingOptions CreateTradingOptions()
        {
            throw new NotImplementedException();
        }

        public Task<double> GetLeverage(Instrument instrument)
        {
            throw new NotImplementedException();
        }


        public Task<bool> ChangeInitialLeverage(Instrument instrument, double leverage)
        {
            throw new NotImplementedException();
        }

        public void SetLastPrice(Instrument instrument, double lastPrice)
        {
            lock (_subscriptions)
            {
                // Uses the same lock as OnLive. The next replayed candle for this symbol
                // overwrites the value set here.
                _lastPrices[instrument.Symbol] = lastPrice;
            }
        }

        Task IDataProviderClient.SubmitOrder(IRequest request)
        {
            return SubmitOrder(request);
        }

        public Task InitTradingOptions(Instrument instrument, ITradingOptions tradingOptions)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The close of the symbol's last replayed candle; 0 before any.
        /// </summary>
        public double GetLastPrice(Instrument instrument)
        {
            lock (_subscriptions)
            {
                // The lookup is by symbol, so every instrument with this symbol reads the same
                // price.
                return _lastPrices.GetValueOrDefault(instrument.Symbol);
            }
        }

        void IDataProviderClient.Configure(ClientConfiguration clientConfiguration)
        {
            Configure(clientConfiguration);
        }

        Task<bool> IDataProviderClient.Connect(IRequest request)
        {
            return Connect(request);
        }

        Task<IResponse> IDataProviderClient.GetInstruments(IRequest request)
        {
            return GetInstruments(request);
        }

        Task<IResponse> IDataProviderClient.GetTickers(IRequest request)
        {
            return GetTickers(request);
        }

        Task<IResponse> IDataProviderClient.GetHistoricalData(IRequest request)
        {
            return GetHistoricalData(request);
        }

        void IDataProviderClient.SubscribeToLive(IRequest request, Action<string, IEnumerable<ICandle>> callback)
        {
            SubscribeToLive(request, callback);
        }

        void IDataProviderClient.UnSubscribeFromLive(IRequest request, Action<string, IEnumerable<ICandle>> callback)
        {
            UnSubscribeFromLive(request, callback);
        }

        void IDataProviderClient.SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            SubscribeToDepth(request, callback);
        }

        void IDataProviderClient.UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            UnSubscribeFromDepth(request, callback);
        }

        Task IDataProviderClient.InitTradingOptions(Instrument instrument, ITradingOptions tradingOptions)
        {
            return InitTradingOptions(instrument, tradingOptions);
        }

        Task<double> IDataProviderClient.GetLeverage(Instrument instrument)
        {
            return GetLeverage(instrument);
        }

        Task<bool> IDataProviderClient.ChangeInitialLeverage(Instrument instrument, double leverage)
        {
            return ChangeInitialLeverage(instrument, leverage);
        }

        double IDataProviderClient.GetLastPrice(Instrument instrument)
        {
            return GetLastPrice(instrument);
        }

        void IDataProviderClient.SetLastPrice(Instrument instrument, double lastPrice)
        {
            SetLastPrice(instrument, lastPrice);
        }

        string IDataProviderClient.GetOrderId(Instrument instrument)
        {
            return GetOrderId(instrument);
        }

        string[] IDataProviderClient.GetSupportedTypes()
        {
            return GetSupportedTypes();
        }

        ITradingOptions IDataProviderClient.CreateTradingOptions()
        {
            return CreateTradingOptions();
        }

        Task<bool> IDataProviderClient.InitAccount()
        {
            return InitAccount();
        }

        Task IDataProviderClient.CancelOrder(IRequest request)
        {
            return CancelOrder(request);
        }

        Task IDataProviderClient.ChangeOrder(IRequest request)
        {
            return ChangeOrder(request);
        }

        /// <summary>
        /// This member and GetQuoteValue have no public counterpart and are reachable only through
        /// the interface.
        /// </summary>
        double IDataProviderClient.GetOrderPrice(Order order, double? price)
        {
            throw new NotImplementedException();
        }

        double IDataProviderClient.GetQuoteValue(Order order, string quote)
        {
            throw new NotImplementedException();
        }

        IRequest IDataProviderClient.GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate, DateTime endDate)
        {
            return GetHistoricalDataRequest(dataSeriesParams, startDate, endDate);
        }

        IRequest IDataProviderClient.GetLiveDataRequest(DataSeriesParams dataSeriesParams)
        {
            return GetLiveDataRequest(dataSeriesParams);
        }

        IRequest IDataProviderClient.GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            return GetDepthDataRequest(dataSeriesParams);
        }

        void IDataProviderClient.Disconnect()
        {
            Disconnect();
        }
    }
}
