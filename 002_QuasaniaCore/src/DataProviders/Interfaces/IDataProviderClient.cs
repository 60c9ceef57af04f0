/*
 * Declares what the rest of the program calls on one exchange client: setup and connection,
 * instrument, ticker and candle queries, live candle and order book subscriptions, order placement
 * and leverage calls, and per-instrument price helpers. Requests and answers travel as the empty
 * IRequest and IResponse markers, so each implementation and each caller must cast them to
 * concrete types they agree on. Account and order changes come back through delegate properties
 * rather than return values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Interfaces
{
    /// <summary>
    /// The client of one data provider: connection, market data, orders and account events.
    /// </summary>
    public interface IDataProviderClient
    {
        #region Properties

        TimeSpan TimestampOffset { get; set; }
        string ServerName { get; set; }
        string Message { get; set; }
        bool IsTestMode { get; set; }
        bool IsPrivate { get; }
        bool IsDataApiSupported { get; }
        Dictionary<string, SubAccount> SubAccounts { get; set; }
        List<QntType> QntTypes { get; set; }
        ITradingOptions TradingOptions { get; set; }

        /// <summary>
        /// These are settable delegate properties, not events. Assigning with = replaces every
        /// handler already held, and any holder of the interface can invoke or clear them. Add
        /// handlers with +=.
        /// </summary>
        EventHandler<IResponse> OrderStatusChanged { get; set; }
        EventHandler<string> OrderRemoved { get; set; }
        EventHandler<IResponse> PositionChanged { get; set; }
        EventHandler<IResponse> AccountChanged { get; set; }
        EventHandler<IResponse> AssetChanged { get; set; }
        EventHandler<IResponse> WebSocketConnectionStatusChanged { get; set; }

        #endregion

        #region Methods

        void Configure(ClientConfiguration clientConfiguration);
        Task<bool> Connect(IRequest request = null);
        Task<bool> InitAccount();
        void Disconnect();

        /// <summary>
        /// The request argument defaults to null here, so an implementation must accept a call made
        /// with no request.
        /// </summary>
        Task<IResponse> GetInstruments(IRequest request = null);
        Task<IResponse> GetTickers(IRequest request = null);
        Task<IResponse> GetHistoricalData(IRequest request);

        /// <summary>
        /// Candles and books arrive through the callbacks, not through a return value. The
        /// unsubscribe calls take the callback as well as the request.
        /// </summary>
        void SubscribeToLive(IRequest request, Action<string, IEnumerable<ICandle>> callback);
        void UnSubscribeFromLive(IRequest request, Action<string, IEnumerable<ICandle>> callback);
        void SubscribeToDepth(IRequest request, Action<string, OrderBookResult, int?> callback);
        void UnSubscribeFromDepth(IRequest request, Action<string, OrderBookResult, int?> callback);

        Task SubmitOrder(IRequest request);
        Task CancelOrder(IRequest request);
        Task ChangeOrder(IRequest request);

        Task InitTradingOptions(Instrument instrument, ITradingOptions tradingOptions);
        ITradingOptions CreateTradingOptions();
        Task<double> GetLeverage(Instrument instrument);
        Task<bool> ChangeInitialLeverage(Instrument instrument, double leverage);
        double GetLastPrice(Instrument instrument);
        void SetLastPrice(Instrument instrument, double lastPrice);
        string GetOrderId(Instrument instrument = null);
        string[] GetSupportedTypes();
        double GetOrderPrice(Order order, double? price = null);
        double GetQuoteValue(Order order, string quote);

        /// <summary>
        /// These build the IRequest objects for a series' parameters. Their results are the
        /// argument type that GetHistoricalData, SubscribeToLive and SubscribeToDepth take.
        /// </summary>
        IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate, DateTime endDate);
        IRequest GetLiveDataRequest(DataSeriesParams dataSeriesParams);
        IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams);

        #endregion
    }
}
