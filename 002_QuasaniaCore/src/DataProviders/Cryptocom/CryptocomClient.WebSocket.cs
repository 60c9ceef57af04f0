/*
 * Connects the Cryptocom client to the exchange's WebSocket feeds and turns their messages into
 * the chart and order-book data the shared client base uses. Orders are created and amended over
 * the private user-data socket, whose id `_userDataSocketId` ties together order calls,
 * cancel-on-disconnect and `Disconnect`. Trade messages become one flat candle per trade, refresh
 * the per-symbol last-price maps and are posted to every live callback on the WPF dispatcher. Book
 * snapshot and increment messages are routed by instrument name to the spot or futures order-book
 * map, applied to one `OrderBook` kept per instrument, and handed to that instrument's depth
 * callbacks under `_depthLock`. Apart from `Disconnect`, every method uses `_webSocketClient`
 * without a null check.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Cryptocom.Models.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.Request.Custom;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSocket.Response;
using Quasania.Core.DataProviders.Cryptocom.Websockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;
using Instrument = Quasania.Model.Model.Instrument;

namespace Quasania.Core.DataProviders.Cryptocom
{
    public partial class CryptocomClient : CommonClient
    {
        #region Order
        /// <summary>
        /// Create Order
        /// </summary>
        public async Task<BaseApiResponse<CreateOrderResponse>> CreateOrder(CreateOrderRequest request, bool isAdvanced)
        {
            // Sends the order over the private user-data socket. `isAdvanced` is passed through
            // unchanged, and the task completes with whatever response the socket client builds.
            return await _webSocketClient.CreateOrderWebSocketRequestAsync(_userDataSocketId, request, isAdvanced);
        }
        /// <summary>
        /// Amend, Order
        /// </summary>
        public async Task<BaseApiResponse<CreateOrderResponse>> AmendOrder(ModifyOrderRequest request, bool isAdvanced)
        {
            // Goes through the same user-data socket as `CreateOrder`, with `isAdvanced` passed
            // through unchanged.
            return await _webSocketClient.AmendOrderWebSocketRequestAsync(_userDataSocketId, request, isAdvanced);
        }

        #endregion Orders

        #region Common

        /// <summary>
        /// Builds one kline request for the window. The series value and unit abbreviation pick the
        /// interval; for example a 15-minute series (15, "m") gives M15. The test-mode flag is
        /// copied onto the request.
        /// </summary>
        public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate, DateTime endDate)
        {
            var request = new GetKlinesCandlesticksRequest();

            request.Interval = ConvertToKlineInterval(dataSeriesParams.DataSeriesValue, dataSeriesParams.DataSeriesType.ToAbbr());
            request.Symbol = dataSeriesParams.Instrument.Symbol;
            request.Start = startDate;
            request.End = endDate;
            // The limit is fixed at 49 candles per request, and the guard below keeps it within
            // 1..49.
            request.Limit = 49;
            if (request.Limit == 0 || request.Limit > 49)
                request.Limit = 49;

            request.IsTestMode = IsTestMode;

            return request;
        }

        /// <summary>
        /// Returns null when the series has no instrument. The instrument type is compared to
        /// "SPOT" case-insensitively, and every other type, including unknown ones, is requested
        /// from the futures market. Depth is fixed at `AppConstants.OrderBookLevels`.
        /// </summary>
        public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            if (dataSeriesParams.Instrument == null)
                return null;

            var request = new DepthDataRequest() { Symbol = dataSeriesParams.Instrument.Symbol };

            if (dataSeriesParams.Instrument.Type.ToUpper() == "SPOT")
            {
                request.MarketType = CryptocomMarketType.SPOT;
            }
            else
            {
                request.MarketType = CryptocomMarketType.FUTURES;
            }
            request.Levels = AppConstants.OrderBookLevels;

            return request;
        }

        /// <summary>
        /// Clears cached positions, orders and assets first, then drops market-data subscriptions
        /// for every session. The user-data socket is closed and the client disposed only for
        /// private sessions, so public sessions keep the same `_webSocketClient` instance.
        /// </summary>
        public override void Disconnect()
        {
            _positionCollection?.Clear();
            _orderCollection?.Clear();
            _assetCollection?.Clear();

            UnsubcribeMarketDataWebSockets();

            if (_webSocketClient != null && IsPrivate == true)
            {
                _webSocketClient.CloseWebSocketInstance(_userDataSocketId, fromError: false);
                _webSocketClient.Dispose();
            }
        }

        /// <summary>
        /// Unit abbreviations are case-sensitive (as ToAbbr gives them): "m" is minutes and "M" is
        /// months, "h" is hours, "d" is days and "w" is weeks.
        /// </summary>
        private KlineInterval ConvertToKlineInterval(int dataSeriesValue, string abbreviation)
        {
            // Value and unit must match exactly. For example (4, "h") gives H4, while (3, "h")
            // matches nothing and falls through to M1.
            if (dataSeriesValue == 1 && abbreviation == "m")
                return KlineInterval.M1;
            if (dataSeriesValue == 5 && abbreviation == "m")
                return KlineInterval.M5;
            if (dataSeriesValue == 15 && abbreviation == "m")
                return KlineInterval.M15;
            if (dataSeriesValue == 30 && abbreviation == "m")
                return KlineInterval.M30;
            if (dataSeriesValue == 1 && abbreviation == "h")
                return KlineInterval.H1;
            if (dataSeriesValue == 2 && abbreviation == "h")
                return KlineInterval.H2;
            if (dataSeriesValue == 4 && abbreviation == "h")
                return KlineInterval.H4;
            if (dataSeriesValue == 12 && abbreviation == "h")
                return KlineInterval.H12;
            if (dataSeriesValue == 1 && abbreviation == "d")
                return KlineInterval.D1;
            // Both one-week and two-week series map to D7.
            if (dataSeriesValue == 1 && abbreviation == "w")
                return KlineInterval.D7;
            if (dataSeriesValue == 2 && abbreviation == "w")
                return KlineInterval.D7;
            if (dataSeriesValue == 1 && abbreviation == "M")
                return KlineInterval.MO1;

            // Any unlisted combination, including zero or negative values, defaults to one-minute
            // candles.
            return KlineInterval.M1;
        }
        #endregion Common

        #region WebSocket
        /// <summary>
        /// Subscribes to the instrument's trade stream and forwards every parsed message to
        /// `UpdateLivePriceData` with the callback list and instrument captured here. The
        /// instrument type must be FUTURE or SPOT (any case), because the null
        /// `GetProviderMarketType` returns for other types cannot be unboxed to
        /// `CryptocomMarketType`. The returned guid identifies the socket for
        /// `CloseWebSocketInstance`.
        /// </summary>
        protected override Guid ConnectToTradesWebSocket(Instrument instrument, List<Action<string, IEnumerable<ICandle>>> liveCallbackList)
        {
            var marketType = (CryptocomMarketType)GetProviderMarketType(instrument.Type.ToUpper());
            var onMessage = new WebSocketMessageHandler<Models.WebSockets.Response.Base.CryptocomResponse<Models.WebSockets.Response.CryptocomInstrumentResultBase<Models.WebSockets.Response.CryptocomTradeResponseItem>>>((response) =>
            {
                UpdateLivePriceData(response, liveCallbackList, instrument);
            });
            var guid = _webSocketClient.ConnectToTradesWebSocket(onMessage, marketType, new SymbolInfo() { MarketType = marketType.ToString(), Symbol = instrument.Symbol }, IsTestMode);
            return guid;
        }

        /// <summary>
        /// Compares case-insensitively and returns a boxed `CryptocomMarketType`, or null for any
        /// other type. The singular "FUTURE" maps to FUTURES.
        /// </summary>
        protected override object GetProviderMarketType(string marketType)
        {
            if (marketType.ToUpper() == "FUTURE")
                return CryptocomMarketType.FUTURES;
            else if (marketType.ToUpper() == "SPOT")
                return CryptocomMarketType.SPOT;

            else
                return null;
        }

        /// <summary>
        /// Unlike `GetProviderMarketType`, this comparison is case-sensitive. Only lowercase
        /// "future" and "spot" are accepted, so "SPOT" or any other text throws.
        /// </summary>
        public MarketType GetNativeMarketType(string marketType)
        {
            if (marketType == "future")
                return MarketType.FUTURES;
            else if (marketType == "spot")
                return MarketType.SPOT;
            else
                throw new Exception("Invalid marktet type: " + marketType);
        }

        /// <summary>
        /// Creates the socket client once and passes it this client. Later calls keep the existing
        /// instance.
        /// </summary>
        protected override void CreateWebSocketClient()
        {
            if (_webSocketClient == null)
            {
                _webSocketClient = new DisposableCryptocomWebSocketClient(this);
            }
        }

        /// <summary>
        /// Closes the socket identified by the guid that a connect call returned.
        /// </summary>
        protected override void CloseWebSocketInstance(Guid guid)
        {
            _webSocketClient.CloseWebSocketInstance(guid, fromError: false);
        }
        #endregion WebSocket

        #region WebSocket Handlers
        /// <summary>
        /// Only a status code of "10000" enables cancel-on-disconnect on the user-data socket;
        /// other codes are ignored. Because the method is async void, it returns to the caller
        /// before that request completes, and the caller cannot await it.
        /// </summary>
        public async void ConnectionStatusMessageHandler(CryptocomConnectionStatusResponse response)
        {
            if (response.Code == "10000")
            {
                await _webSocketClient.EnableCancelOnDisconnect(_userDataSocketId);
            }
        }

        private void UpdateLivePriceData(Models.WebSockets.Response.Base.CryptocomResponse<Models.WebSockets.Response.CryptocomInstrumentResultBase<Models.WebSockets.Response.CryptocomTradeResponseItem>> response, List<Action<string, IEnumerable<ICandle>>> liveCallbackList, Instrument instrument)
        {
            // Each trade becomes its own candle whose open, high, low and close all equal the
            // trade price and whose volume is the trade quantity.
            var candleItems = new List<Candle>();

            foreach (var item in response.Result.Data)
            {
                // A missing or unparsable price or quantity stays 0, since `TryParse` also writes
                // 0 on failure. Invariant culture makes "1234.5" parse the same on any locale.
                double price = default;
                double quantity = 0;

                if (!string.IsNullOrEmpty(item.Price))
                {
                    double.TryParse(item.Price, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out price);
                }

                if (!string.IsNullOrEmpty(item.Quantity))
                {
                    double.TryParse(item.Quantity, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out quantity);
                }

                // Trade time is in Unix milliseconds, so 1000 becomes one second after the epoch,
                // and it is then converted to the machine's local time.
                candleItems.Add(new Candle(DateTimeOffset.FromUnixTimeMilliseconds((long)item.TimeStamp).DateTime.ToLocalTime(), price, price, price, price, quantity, true, false, true));

                // The last-price maps are keyed by symbol alone, so when one message holds several
                // trades the final one remains. The type comparison is case-insensitive, and any
                // type other than FUTURE counts as spot.
                if (instrument.Type.ToUpper() == "FUTURE")
                    _futureLastPrices.AddOrUpdate(instrument.Symbol, (double)price, (key, oldValue) => (double)price);
                else
                    _spotLastPrices.AddOrUpdate(instrument.Symbol, (double)price, (key, oldValue) => (double)price);
            }

            // The lock covers only queuing work to the UI dispatcher. The callbacks run later on
            // the UI thread, outside the lock, and all of them receive the same candle list.
            lock (_lastCandleLock)
            {
                foreach (var liveCallback in liveCallbackList)
                {
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        liveCallback.Invoke(instrument.Symbol, candleItems);
                    });
                }
            }
        }

        /// <summary>
        /// Handles a full book for one instrument. The name selects the futures or spot map and
        /// callback list, a book is created on first sight and reused afterwards, every ask and bid
        /// level is inserted, and the callbacks receive the book flagged `IsNewBook`.
        /// </summary>
        private void UpdateSnapshotBooks(Models.WebSockets.Response.Base.CryptocomResponse<Models.WebSockets.Response.CryptocomInstrumentResultBase<Models.WebSockets.Response.CryptocomBookSnapshotResponse>> response)
        {
            if (response != null)
            {
                var depthDataCallbackList = new List<Action<string, OrderBookResult, int?>>();

                OrderBook depthBook = null;
                // Each message picks its own map, as the spot and futures sockets run at once.
                ConcurrentDictionary<string, OrderBook> currentOrderBooks = null;

                // The spot check runs second, so a name found in both sets ends up with the spot
                // map and callbacks. A name in neither set leaves `currentOrderBooks` null. The
                // callback dictionaries are indexed directly, so a listed pair needs a registered
                // callback list.
                if (_futuresPairs.Contains(response.Result.InstrumentName))
                {
                    currentOrderBooks = futuresOrderBooks;
                    depthDataCallbackList = _depthFuturesCallbacks[response.Result.InstrumentName];
                }
                if (_spotPairs.Contains(response.Result.InstrumentName))
                {
                    currentOrderBooks = spotOrderbooks;
                    depthDataCallbackList = _depthSpotCallbacks[response.Result.InstrumentName];
                }

                // Creates the book only the first time this instrument is seen. Because `TryAdd`
                // is used rather than assignment, the map keeps the first book if the same key is
                // added concurrently.
                if (!currentOrderBooks.ContainsKey(response.Result.InstrumentName))
                {
                    depthBook = new OrderBook();
                    currentOrderBooks.TryAdd(response.Result.InstrumentName, depthBook);
                }
                else
                    depthBook = currentOrderBooks[response.Result.InstrumentName];

                // Each level is a two-string array [price, quantity]. Levels from every data entry
                // are flattened and asks are applied before bids; unparsable text becomes 0.
                foreach (var item in response.Result.Data.SelectMany(x => x.Asks))
                {
                    double price = default;
                    double quantity = default;

                    if (!string.IsNullOrEmpty(item[0]))
                    {
                        double.TryParse(item[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out price);
                    }

                    if (!string.IsNullOrEmpty(item[1]))
                    {
                        double.TryParse(item[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out quantity);
                    }

                    depthBook.Insert(MarketDataType.Ask, price, quantity);
                }

                foreach (var item in response.Result.Data.SelectMany(x => x.Bids))
                {
                    double price = default;
                    double quantity = default;

                    if (!string.IsNullOrEmpty(item[0]))
                    {
                        double.TryParse(item[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out price);
                    }

                    if (!string.IsNullOrEmpty(item[1]))
                    {
                        double.TryParse(item[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out quantity);
                    }

                    depthBook.Insert(MarketDataType.Bid, price, quantity);
                }

                // The try wraps the whole loop, so an exception from one callback is swallowed and
                // the callbacks after it do not receive this snapshot.
                lock (_depthLock)
                {
                    try
                    {
                        foreach (var depthDataCallback in depthDataCallbackList)
                        {
                            // Every callback receives the same `OrderBook` object, and the third
                            // argument is always null.
                            depthDataCallback?.Invoke(response.Result.InstrumentName, new OrderBookResult() { Snapshot = depthBook, IsNewBook = true }, null);
                        }
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Uses the same routing and book lookup as `UpdateSnapshotBooks`. The difference is that
        /// levels are applied to the existing book through `OrderBook.Update`, and the callbacks
        /// receive the result flagged `IsIncrement`.
        /// </summary>
        private void UpdateIncrementBooks(Models.WebSockets.Response.Base.CryptocomResponse<Models.WebSockets.Response.CryptocomInstrumentResultBase<Models.WebSockets.Response.CryptocomBookUpdateResponse>> response)
        {
            if (response != null)
            {
                var depthDataCallbackList = new List<Action<string, OrderBookResult, int?>>();

                OrderBook depthBook = null;
                // Each message picks its own map, as the spot and futures sockets run at once.
                ConcurrentDictionary<string, OrderBook> currentOrderBooks = null;

                if (_futuresPairs.Contains(response.Result.InstrumentName))
                {
                    currentOrderBooks = futuresOrderBooks;
                    depthDataCallbackList = _depthFuturesCallbacks[response.Result.InstrumentName];
                }
                if (_spotPairs.Contains(response.Result.InstrumentName))
                {
                    currentOrderBooks = spotOrderbooks;
                    depthDataCallbackList = _depthSpotCallbacks[response.Result.InstrumentName];
                }

                if (!currentOrderBooks.ContainsKey(response.Result.InstrumentName))
                {
                    depthBook = new OrderBook();
                    currentOrderBooks.TryAdd(response.Result.InstrumentName, depthBook);
                }
                else
                    depthBook = currentOrderBooks[response.Result.InstrumentName];

                // A null side list is treated as empty, so an update that carries only one side
                // changes only that side.
                foreach (var item in response.Result.Data.SelectMany(x => x.Update.Asks ?? new List<List<string>>()))
                {
                    double price = default;
                    double quantity = default;

                    if (!string.IsNullOrEmpty(item[0]))
                    {
                        double.TryParse(item[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out price);
                    }

                    if (!string.IsNullOrEmpty(item[1]))
                    {
                        double.TryParse(item[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out quantity);
                    }

                    depthBook.Update(MarketDataType.Ask, price, quantity);
                }

                foreach (var item in response.Result.Data.SelectMany(x => x.Update.Bids ?? new List<List<string>>()))
                {
                    double price = default;
                    double quantity = default;

                    if (!string.IsNullOrEmpty(item[0]))
                    {
                        double.TryParse(item[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out price);
                    }

                    if (!string.IsNullOrEmpty(item[1]))
                    {
                        double.TryParse(item[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out quantity);
                    }

                    depthBook.Update(MarketDataType.Bid, price, quantity);
                }

                // Delivery runs under the same `_depthLock` as snapshots, so the snapshot and
                // increment callback loops never run at the same time.
                lock (_depthLock)
                {
                    try
                    {
                        foreach (var depthDataCallback in depthDataCallbackList)
                        {
                            depthDataCallback?.Invoke(response.Result.InstrumentName, new OrderBookResult() { Snapshot = depthBook, IsIncrement = true }, null);
                        }
                    }
                    catch (Exception) { }
                }
            }
        }
        #endregion WebSocket Handlers
    }
}
