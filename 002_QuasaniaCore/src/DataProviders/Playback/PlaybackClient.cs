using System;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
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
    /// Serves recorded market data through the IDataProviderClient contract. Access through that
    /// interface reaches the explicit members further down, which all throw
    /// NotImplementedException, so only callers typed as PlaybackClient get the answers given by
    /// the public members.
    /// </summary>
    public class PlaybackClient : IDataProviderClient
    {
        private RequestClient _client;
        private TimeSpan _timestampOffset;
        /// <summary>
        /// Setting this also pushes the offset into the request client, so the two stay in step.
        /// Reading through IDataProviderClient bypasses this property and throws.
        /// </summary>
        public TimeSpan TimestampOffset
        {
            get => _timestampOffset;
            set
            {
                _timestampOffset = value;
                _client.SetTimestampOffset(_timestampOffset);
            }
        }
        public bool IsTestMode { get; set; }
        public string Message { get; set; }
        public string ServerName { get; set; }
        public virtual bool IsDataApiSupported { get { return false; } }

        /// <summary>
        /// The subscription map must exist before Disconnect or OnLive runs, since both use it
        /// without a null check.
        /// </summary>
        public PlaybackClient()
        {
            IsTestMode = false;
          
            _subscriptions = new Dictionary<string, List<Action<string, IEnumerable<ICandle>>>>();
            _client = new RequestClient();
        }

        public Task<IResponse> FindInstruments(IRequest request)
        {
            // Returns a null task rather than an empty response, so a caller that awaits it gets a
            // NullReferenceException.
            return null;
        }

        /// <summary>
        /// The async method returns null as its result, so awaiting it yields a null IResponse, not
        /// a faulted task.
        /// </summary>
        public async Task<IResponse> GetHistoricalData(IRequest request)
        {
            return null;
        }

        public Task<IResponse> TestConnection(IRequest request)
        {
            return null;
        }

        public async Task<IResponse> GetInstruments(IRequest request)
        {
            return null;
        }  



        /// <summary>
        /// Completes at once with no effect. A caller going through IDataProviderClient reaches the
        /// explicit version instead, which throws.
        /// </summary>
        public Task SubmitOrder(IRequest request)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Because the method is async, the exception is stored in the returned task and surfaces
        /// when it is awaited, not when it is called.
        /// </summary>
        public async Task CancelOrder(IRequest request)
        {
            throw new NotImplementedException();
        }

        public async Task ChangeOrder(IRequest request)
        {
            throw new NotImplementedException();
        }


        public EventHandler<IResponse> OrderStatusChanged { get; set; }
        public EventHandler<string> OrderRemoved { get; set; }
        public EventHandler<IResponse> PositionChanged { get; set; }
        public EventHandler<IResponse> AccountChanged { get; set; }
        public EventHandler<IResponse> WebSocketConnectionStatusChanged { get; set; }
        public bool IsPrivate { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public EventHandler<IResponse> AssetChanged { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Dictionary<string, SubAccount> SubAccounts { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public List<QntType> QntTypes { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ITradingOptions TradingOptions { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        TimeSpan IDataProviderClient.TimestampOffset { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string IDataProviderClient.ServerName { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        string IDataProviderClient.Message { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool IDataProviderClient.IsTestMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        bool IDataProviderClient.IsPrivate => throw new NotImplementedException();
        bool IDataProviderClient.IsDataApiSupported => throw new NotImplementedException();
        Dictionary<string, SubAccount> IDataProviderClient.SubAccounts { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        List<QntType> IDataProviderClient.QntTypes { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        ITradingOptions IDataProviderClient.TradingOptions { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EventHandler<IResponse> IDataProviderClient.OrderStatusChanged { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EventHandler<string> IDataProviderClient.OrderRemoved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EventHandler<IResponse> IDataProviderClient.PositionChanged { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EventHandler<IResponse> IDataProviderClient.AccountChanged { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EventHandler<IResponse> IDataProviderClient.AssetChanged { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        EventHandler<IResponse> IDataProviderClient.WebSocketConnectionStatusChanged { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        /// <summary>
        /// Reports success only when IsTestMode is true. Nothing is opened, so false means "not
        /// connected" even though no attempt failed.
        /// </summary>
        public async Task<bool> Connect(IRequest request)
        {
            return IsTestMode;
        }

      

        public void UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Produces a fresh GUID string on every call, so two calls for the same instrument never
        /// give the same id.
        /// </summary>
        public string GetOrderId(Instrument instrument)
        {
            return Guid.NewGuid().ToString();
        }

  
        public Task<object> GetInstrument(IRequest request)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Registers nothing, so OnLive never finds an entry for a symbol added here.
        /// </summary>
        public void SubscribeToLive(IRequest request, Action<string, IEnumerable<ICandle>> callback)
        {
            
        }
        private readonly Dictionary<string, List<Action<string, IEnumerable<ICandle>>>> _subscriptions;
      
        /// <summary>
        /// Each callback runs on its own thread-pool task, so delivery order between callbacks, or
        /// between successive events for one symbol, is not guaranteed. An exception in a callback
        /// stays inside its task. The list is enumerated without a lock, so a change to it during
        /// delivery would throw.
        /// </summary>
        private void OnLive(object sender, PlaybackEventArgs e)
        {
            if (_subscriptions.TryGetValue(e.Symbol, out var list))
            {
                foreach (var action in list)
                {
                    Task.Run(() => action(e.Symbol, e.Ticks));
                }
            }      
        }

        public void UnSubscribeFromLive(IRequest request, Action<string, IEnumerable<ICandle>> callback)
        {
             
        }

        public void SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only drops the subscriptions. The request client and the offset stay as they are.
        /// </summary>
        public void Disconnect()
        {
            _subscriptions.Clear();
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
            throw new NotImplementedException();
        }

        /// <summary>
        /// Mirrors Connect, so account setup succeeds exactly when test mode is on.
        /// </summary>
        public Task<bool> InitAccount()
        {
            return Task.FromResult(IsTestMode);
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
            throw new NotImplementedException();
        }

        Task IDataProviderClient.SubmitOrder(IRequest request)
        {
            throw new NotImplementedException();
        }

        public Task InitTradingOptions(Instrument instrument, ITradingOptions tradingOptions)
        {
            throw new NotImplementedException();
        }

        public double GetLastPrice(Instrument instrument)
        {
            throw new NotImplementedException();
        }

        void IDataProviderClient.Configure(ClientConfiguration clientConfiguration)
        {
            throw new NotImplementedException();
        }

        Task<bool> IDataProviderClient.Connect(IRequest request)
        {
            throw new NotImplementedException();
        }

        Task<IResponse> IDataProviderClient.GetInstruments(IRequest request)
        {
            throw new NotImplementedException();
        }

        Task<IResponse> IDataProviderClient.GetTickers(IRequest request)
        {
            throw new NotImplementedException();
        }

        Task<IResponse> IDataProviderClient.GetHistoricalData(IRequest request)
        {
            throw new NotImplementedException();
        }

        void IDataProviderClient.SubscribeToLive(IRequest request, Action<string, IEnumerable<ICandle>> callback)
        {
            throw new NotImplementedException();
        }

        void IDataProviderClient.UnSubscribeFromLive(IRequest request, Action<string, IEnumerable<ICandle>> callback)
        {
            throw new NotImplementedException();
        }

        void IDataProviderClient.SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            throw new NotImplementedException();
        }

        void IDataProviderClient.UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult, int?> callback)
        {
            throw new NotImplementedException();
        }

        Task IDataProviderClient.InitTradingOptions(Instrument instrument, ITradingOptions tradingOptions)
        {
            throw new NotImplementedException();
        }

        Task<double> IDataProviderClient.GetLeverage(Instrument instrument)
        {
            throw new NotImplementedException();
        }

        Task<bool> IDataProviderClient.ChangeInitialLeverage(Instrument instrument, double leverage)
        {
            throw new NotImplementedException();
        }

        double IDataProviderClient.GetLastPrice(Instrument instrument)
        {
            throw new NotImplementedException();
        }

        void IDataProviderClient.SetLastPrice(Instrument instrument, double lastPrice)
        {
            throw new NotImplementedException();
        }

        string IDataProviderClient.GetOrderId(Instrument instrument)
        {
            throw new NotImplementedException();
        }

        string[] IDataProviderClient.GetSupportedTypes()
        {
            throw new NotImplementedException();
        }

        ITradingOptions IDataProviderClient.CreateTradingOptions()
        {
            throw new NotImplementedException();
        }

        Task<bool> IDataProviderClient.InitAccount()
        {
            throw new NotImplementedException();
        }

        Task IDataProviderClient.CancelOrder(IRequest request)
        {
            throw new NotImplementedException();
        }

        Task IDataProviderClient.ChangeOrder(IRequest request)
        {
            throw new NotImplementedException();
        }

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
            throw new NotImplementedException();
        }

        IRequest IDataProviderClient.GetLiveDataRequest(DataSeriesParams dataSeriesParams)
        {
            throw new NotImplementedException();
        }

        IRequest IDataProviderClient.GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            throw new NotImplementedException();
        }

        void IDataProviderClient.Disconnect()
        {
            throw new NotImplementedException();
        }
    }
}
