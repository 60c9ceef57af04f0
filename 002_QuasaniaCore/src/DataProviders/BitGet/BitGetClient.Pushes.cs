/*
 * Handles pushed order and order-book updates from the BitGet websockets, and implements the
 * CommonClient overrides that configure the client, open sockets and build requests. Order pushes
 * for futures and spot look up the tracked Order in _orderCollection by the push's client id, copy
 * size, state, exchange id and prices onto it, and raise OrderStatusChanged. When that client id
 * parses as a number equal to a tracked order's exchange id, a market-type clone is registered
 * under it as a new active order. Depth pushes choose the spot or futures book cache by instrument
 * type, apply the levels under _depthLock, and hand the book to every callback registered for the
 * instrument. Configure stores the keys and passphrase that CreateWebSocketClient later passes to
 * the socket client.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.BitGet.WebSockets;
using Quasania.Core.DataProviders.BitGet.WebSockets.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Extensions;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.BitGet
{
    public partial class BitGetClient : CommonClient
    {
        /// <summary>
        /// Applies each item of a futures order push to the tracked Order it refers to. Each item
        /// runs in its own try block, so an item that throws (for example an OrderId that
        /// long.Parse rejects) ends only that item and the loop moves on.
        /// </summary>
        private void OnFuturesOrderChange(BitGetResponse<FuturesOrderResponseItem> response)
        {
            // A null response or one with no items changes nothing and raises no event.
            if (response != null && response.Data.Any())
            {
                foreach (var order in response.Data)
                {
                    try
                    {
                        Order? orderData = null;
                        // _orderCollection is keyed by each order's Guid (the clone below is added
                        // under curOrder.Guid), so the push's client order id is matched against
                        // those keys.
                        if (_orderCollection.ContainsKey(order.ClientOId))
                        {
                            orderData = _orderCollection[order.ClientOId];
                        }

                        if (orderData != null)
                        {
                            // Both prices are read before any field of orderData is overwritten;
                            // the stop price read here is the one written back for a Stop order
                            // below.
                            var fillPrice = order.FillPrice;
                            var stopPrice = orderData.StopPrice;
                            // The side reported by the exchange replaces the locally stored
                            // action.
                            orderData.OrderAction = order.Side == BitGetOrderSide.buy ? OrderAction.Buy : OrderAction.Sell;
                            if (orderData.OrderType == OrderType.Limit)
                            {
                                if (orderData.OrderAction == OrderAction.Buy)
                                {
                                    orderData.Quantity = order.Size;
                                }
                                else
                                {
                                    orderData.Quantity = order.Size;
                                }
                            }
                            else
                            {
                                orderData.Quantity = order.Size > 0 ? order.Size : order.Size * 16;
                            }

                            // GetStatus folds the exchange status into the local OrderState; an
                            // unmapped status gives Unknown, which takes the not-filled branch
                            // below.
                            orderData.OrderState = this.GetStatus(order.Status);
                            orderData.AccountType = AccountType.Real;
                            // From here on RealId holds the exchange's order id, which is what the
                            // derived-order check below compares a numeric client id against.
                            orderData.RealId = long.Parse(order.OrderId);
                            // Only a filled order gets a fill date and fill price; any other state
                            // only refreshes prices, and which prices depends on the order type.
                            if (orderData.OrderState == OrderState.Filled)
                            {
                                orderData.OrderFillDate = order.FillTime;
                                orderData.FillPrice = fillPrice;
                            }
                            else
                            {
                                if (orderData.OrderType == OrderType.Market)
                                {
                                    // For a market order that is still open, the push's price is
                                    // kept as its limit price.
                                    orderData.LimitPrice = order.Price;
                                }

                                if (orderData.OrderType == OrderType.MarketStop)
                                {
                                    orderData.LimitPrice = order.Price;
                                    // A MarketStop order that is not filled gets the push's price
                                    // as both its limit and its stop price.
                                    orderData.StopPrice = order.Price;
                                }

                                if (orderData.OrderType == OrderType.Stop)
                                {
                                    orderData.StopPrice = stopPrice;
                                }
                            }

                            // Listeners get the same Order object that stays in _orderCollection,
                            // so later pushes change the instance they were handed.
                            OrderStatusChanged.Invoke(this,
                                new OrderStatusChangedResponse() {Order = orderData });
                        }

                        // A push whose client id is a number equal to a tracked order's exchange
                        // id is taken as a new order derived from that tracked one. Example: an
                        // order stored under Guid "abc" with RealId 123, then a push with
                        // ClientOId "123" and OrderId "456", adds a clone under key "123" with
                        // RealId 456, type Market, StopPrice 0 and state Active.
                        if (long.TryParse(order.ClientOId, out var id) && _orderCollection.Values.Any(x=> x.RealId == id))
                        {
                            var savedOrder = _orderCollection.Values.FirstOrDefault(x=> x.RealId == id);
                            if (savedOrder != null)
                            {
                                // The clone is used so that the tracked order keeps its own id,
                                // type and stop price while the new entry gets its own values.
                                if (savedOrder.Clone() is Order curOrder)
                                {
                                    curOrder.RealId = long.Parse(order.OrderId);
                                    curOrder.OrderType = OrderType.Market;
                                    curOrder.StopPrice = 0;
                                    curOrder.Guid = order.ClientOId;
                                    curOrder.OrderState = OrderState.Active;
                                    _orderCollection.Add(curOrder.Guid, curOrder);
                                    OrderStatusChanged.Invoke(this,
                                        new OrderStatusChangedResponse() { Order = curOrder });
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Spot counterpart of the futures handler, with these differences: the side is not taken
        /// from the push, open non-limit buys use NewSize and a quote quantity, the fill price is
        /// PriceAvg and the fill date is UpdateTime, a MarketStop uses PriceAvg, and the derived
        /// clone also gets the push's price as its limit.
        /// </summary>
        private void OnSpotOrderChange(BitGetResponse<SpotOrderResponseItem> response)
        {
            if (response != null && response.Data.Any())
            {
                foreach (var order in response.Data)
                {
                    try
                    {
                        Order? orderData = null;
                        // The lookup uses the spot model's ClientOid as the Guid key, in the same
                        // way as the futures handler.
                        if (_orderCollection.ContainsKey(order.ClientOid))
                        {
                            orderData = _orderCollection[order.ClientOid];
                        }

                        if (orderData != null)
                        {
                            // PriceAvg serves as the fill price for spot; it is captured before
                            // any field is changed.
                            var fillPrice = order.PriceAvg;
                            var stopPrice = orderData.StopPrice;
                            if (orderData.OrderType == OrderType.Limit)
                            {
                                if (orderData.OrderAction == OrderAction.Buy)
                                {
                                    orderData.Quantity = order.Size;
                                }
                                else
                                {
                                    orderData.Quantity = order.Size;
                                }
                            }
                            else
                            {
                                // Only non-limit buys take their size from NewSize and also get a
                                // quote amount; non-limit sells keep Size.
                                if (orderData.OrderAction == OrderAction.Buy)
                                {
                                    orderData.Quantity = order.NewSize;
                                    // The quote quantity is size times price; for example NewSize
                                    // 0.5 at Price 20000 gives QuoteQuantity 10000.
                                    orderData.QuoteQuantity = order.NewSize * order.Price;
                                }
                                else
                                {
                                    orderData.Quantity = order.Size;
                                }
                            }

                            orderData.OrderState = this.GetStatus(order.Status);
                            orderData.AccountType = AccountType.Real;
                            orderData.RealId = long.Parse(order.OrderId);
                            if (orderData.OrderState == OrderState.Filled)
                            {
                                // The spot push's update time becomes the fill date of a filled
                                // order.
                                orderData.OrderFillDate = order.UpdateTime;
                                orderData.FillPrice = fillPrice;
                            }
                            else
                            {
                                if (orderData.OrderType == OrderType.Market)
                                {
                                    orderData.LimitPrice = order.Price;
                                }

                                if (orderData.OrderType == OrderType.MarketStop)
                                {
                                    // An open MarketStop spot order takes the average price as
                                    // both limit and stop, unlike futures, which uses the order
                                    // price.
                                    orderData.LimitPrice = order.PriceAvg;
                                    orderData.StopPrice = order.PriceAvg;
                                }

                                if (orderData.OrderType == OrderType.Stop)
                                {
                                    orderData.StopPrice = stopPrice;
                                }
                            }

                            OrderStatusChanged.Invoke(this,
                                new OrderStatusChangedResponse() {Order = orderData});
                        }

                        if (long.TryParse(order.ClientOid, out var id) && _orderCollection.Values.Any(x=> x.RealId == id))
                        {
                            var savedOrder = _orderCollection.Values.FirstOrDefault(x=> x.RealId == id);
                            if (savedOrder != null)
                            {
                                if (savedOrder.Clone() is Order curOrder)
                                {
                                    curOrder.RealId = long.Parse(order.OrderId);
                                    curOrder.OrderType = OrderType.Market;
                                    curOrder.StopPrice = 0;
                                    curOrder.Guid = order.ClientOid;
                                    curOrder.OrderState = OrderState.Active;
                                    // Unlike the futures path, the spot clone also gets the push's
                                    // price as its limit price.
                                    curOrder.LimitPrice = order.Price;
                                    _orderCollection.Add(curOrder.Guid, curOrder);
                                    OrderStatusChanged.Invoke(this,
                                        new OrderStatusChangedResponse() {Order = curOrder});
                                }

                                // When the push also matched an order by client id, that order
                                // gets a second OrderStatusChanged after the clone's event, so
                                // listeners see it twice for one push.
                                if (orderData != null)
                                    OrderStatusChanged.Invoke(this,
                                        new OrderStatusChangedResponse() {Order = orderData});
                            }
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Maps BitGet order statuses onto local states. Executed and Filled both count as Filled;
        /// plain cancel, futures cancel and failed execution all count as Cancelled; every other
        /// value, including any added to the enum later, becomes Unknown.
        /// </summary>
        private OrderState GetStatus(BitGetOrderStatus status)
        {
            
            switch (status)
            {
                case BitGetOrderStatus.Live:
                    return OrderState.Active;
                case BitGetOrderStatus.Executed:
                case BitGetOrderStatus.Filled:
                    return OrderState.Filled;
                
                case BitGetOrderStatus.PartiallyFilled:
                    return OrderState.PartFilled;
                
                case BitGetOrderStatus.Cancelled:
                case BitGetOrderStatus.FuturesCancelled:
                case BitGetOrderStatus.FailedToExecute:
                    return OrderState.Cancelled;
                
                default:
                    return OrderState.Unknown;
            }
        }

        /// <summary>
        /// Applies a depth push to the cached book for the instrument and notifies its callbacks
        /// with IsIncrement set. The handler serves spot too: InstType picks both the book cache
        /// and the callback table. Only the first Data element is read; its levels go through
        /// Update and the book is then truncated on both sides.
        /// </summary>
        private void OnDepthUpdatedFutures(BitGetResponse<DepthResponse>? responseItem)
        {
            if (responseItem != null)
            {
                var responses = new List<Action<string, OrderBookResult, int?>>();

                OrderBook orderBook;
                // Spot and futures books live in separate caches, so the same symbol on both
                // markets keeps two separate books.
                var depthCache = responseItem.Arguments.InstType == BitGetProductType.SPOT? _spotDepthOrderBooks: _futureDepthOrderBooks;
                responses = responseItem.Arguments.InstType == BitGetProductType.SPOT? _depthSpotCallbacks[responseItem.Arguments.InstrumentId]: _depthFuturesCallbacks[responseItem.Arguments.InstrumentId];
                // The first push for an instrument creates its book with default settings. The
                // futures handler that follows creates it with Levels set to 75 instead.
                if (!depthCache.ContainsKey(responseItem.Arguments.InstrumentId))
                {
                    orderBook = new OrderBook();
                    depthCache.TryAdd(responseItem.Arguments.InstrumentId, orderBook);
                }
                else
                {
                    orderBook = depthCache[responseItem.Arguments.InstrumentId];
                }

                var setBids = new HashSet<double>();
                var setAsks = new HashSet<double>();

                // The best and worst prices here feed only the console line below. They are picked
                // from the raw price strings, and an empty side yields "0".
                var bestBid = responseItem.Data[0].Bids.OrderByDescending(x=> x[0]).FirstOrDefault()?[0] ?? "0";
                var bestAsk = responseItem.Data[0].Asks.OrderBy(x=> x[0]).FirstOrDefault()?[0] ?? "0";
                
                var worstBid = responseItem.Data[0].Bids.OrderBy(x=> x[0]).FirstOrDefault()?[0] ?? "0";
                var worstAsk = responseItem.Data[0].Asks.OrderByDescending(x=> x[0]).FirstOrDefault()?[0] ?? "0";

                Console.WriteLine($"Bid: {bestBid} -> {worstBid}, Ask: {worstAsk} -> {bestAsk}");
               
                // Both projections are lazy, so double.Parse runs, and throws on a malformed
                // entry, only when the loops below enumerate them. That parse is outside any try
                // block.
                var asks = responseItem.Data[0].Asks.Select(x => new { Price = double.Parse(x[0], CultureInfo.InvariantCulture), Size = double.Parse(x[1], CultureInfo.InvariantCulture) });
                var bids = responseItem.Data[0].Bids.Select(x => new { Price = double.Parse(x[0], CultureInfo.InvariantCulture), Size = double.Parse(x[1], CultureInfo.InvariantCulture) });
                // Both sides are applied in ascending price order.
                asks = asks.OrderBy(x=> x.Price);
                bids = bids.OrderBy(x=> x.Price);
                foreach (var ask in asks)
                {
                    // Each level is applied under _depthLock, the same lock that guards truncation
                    // and the callback loop.
                    lock (_depthLock)
                    {
                        orderBook.Update(MarketDataType.Ask, ask.Price, ask.Size);
                    }
                    setAsks.Add(ask.Price);
                }

                foreach (var bid in bids)
                {
                    lock (_depthLock)
                    {
                        orderBook.Update(MarketDataType.Bid, bid.Price, bid.Size);
                    }
                    setBids.Add(bid.Price);
                }

                // Truncation and the callbacks run under one lock hold, so callbacks see the
                // trimmed book. One try wraps the whole loop, so a callback that throws skips the
                // callbacks after it for this push.
                lock (_depthLock)
                {
                    try
                    {
                        orderBook.TruncateBids();
                        orderBook.TruncateAsks();
                        foreach (var callback in responses)
                        {
                            callback?.Invoke(responseItem.Arguments.InstrumentId, new OrderBookResult()
                            {
                                Snapshot = orderBook,  IsIncrement = true
                            }, null);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Builds or extends the cached book from a push using Insert rather than Update, and
        /// notifies callbacks with IsNewBook set. A book created here starts with Levels 75. Unlike
        /// the update handler, it does not truncate, and empty or unparsable strings become 0
        /// instead of throwing.
        /// </summary>
        private void OnDepthIncreasedFutures(BitGetResponse<DepthResponse>? responseItem)
        {
            if (responseItem != null)
            {
                var responses = new List<Action<string, OrderBookResult, int?>>();

                OrderBook orderBook;
                var depthCache = responseItem.Arguments.InstType == BitGetProductType.SPOT? _spotDepthOrderBooks: _futureDepthOrderBooks;
                responses = responseItem.Arguments.InstType == BitGetProductType.SPOT? _depthSpotCallbacks[responseItem.Arguments.InstrumentId]: _depthFuturesCallbacks[responseItem.Arguments.InstrumentId];
                if (!depthCache.ContainsKey(responseItem.Arguments.InstrumentId))
                {
                    orderBook = new OrderBook(){ Levels = 75 };
                    depthCache.TryAdd(responseItem.Arguments.InstrumentId, orderBook);
                }
                else
                {
                    orderBook = depthCache[responseItem.Arguments.InstrumentId];
                }
                
                // As in the update handler, only the first Data element of the push is used.
                var asks = responseItem.Data[0].Asks;
                for (int i = 0; i < asks.Length; i++)
                {
                    var pair = asks[i];
                    var price = 0.0;
                    var size = 0.0;
                    if (!string.IsNullOrEmpty(pair[0]))
                    {
                        // TryParse with NumberStyles.Any and the invariant culture leaves price at
                        // 0 when parsing fails; for example "abc" yields price 0 and the level is
                        // still inserted.
                        double.TryParse(pair[0], NumberStyles.Any, CultureInfo.InvariantCulture, out price);
                    }
                    
                    if (!string.IsNullOrEmpty(pair[1]))
                    {
                        // The size works the same way: an empty or unparsable size string leaves
                        // size at 0 for the Insert call.
                        double.TryParse(pair[1], NumberStyles.Any, CultureInfo.InvariantCulture, out size);
                    }
                    lock (_depthLock)
                    {
                        orderBook.Insert(MarketDataType.Ask, price, size);
                    }
                }
                
                var bids = responseItem.Data[0].Bids;
                for (int i = 0; i < bids.Length; i++)
                {
                    var pair = bids[i];
                    var price = 0.0;
                    var size = 0.0;
                    if (!string.IsNullOrEmpty(pair[0]))
                    {
                        double.TryParse(pair[0], NumberStyles.Any, CultureInfo.InvariantCulture, out price);
                    }
                    
                    if (!string.IsNullOrEmpty(pair[1]))
                    {
                        double.TryParse(pair[1], NumberStyles.Any, CultureInfo.InvariantCulture, out size);
                    }
                    lock (_depthLock)
                    {
                        orderBook.Insert(MarketDataType.Bid, price, size);
                    }
                }

                // The callbacks run while _depthLock is held, so no level is inserted into this
                // book while they read it.
                lock (_depthLock)
                {
                    try
                    {
                        foreach (var callback in responses)
                        {
                            callback?.Invoke(responseItem.Arguments.InstrumentId, new OrderBookResult()
                            {
                                Snapshot = orderBook, IsNewBook = true
                            }, null);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }
        
        /// <summary>
        /// Stores the credentials and connection id, then builds a new BitGetApiProcessor. Each
        /// call replaces the processor with one that holds a fresh APICacheManager, then sets its
        /// cache time and request client.
        /// </summary>
        public sealed override void Configure(ClientConfiguration clientConfiguration)
        {
            _apiKey = clientConfiguration.ApiKey;
            _secretKey = clientConfiguration.SecretKey;
            ConnectionId = clientConfiguration.ConnectionId;

            // The passphrase only comes from a BitGet configuration. For other configuration
            // types, _passphrase keeps whatever value it had before.
            if (clientConfiguration is BitGetClientConfiguration bitGetClientConfiguration)
            {
                _passphrase = bitGetClientConfiguration.Passphrase;
            }

            // The processor gets whichever passphrase _passphrase holds at this point, as
            // described in the comment above.
            _apiProcessor = new BitGetApiProcessor(_apiKey, _secretKey, new APICacheManager(), _passphrase);
            _apiProcessor.SetCacheTime(clientConfiguration.CacheTime);
            _apiProcessor.RequestClient = new RequestClient();
        }

        /// <summary>
        /// The request argument is not used; connecting is left entirely to ConnectAsync.
        /// </summary>
        public async override Task<bool> Connect(IRequest request)
        {
            var result = await ConnectAsync();
            return result;
        }

        /// <summary>
        /// This override and the two that follow pass the request unchanged to their internal
        /// counterparts and return what they return.
        /// </summary>
        public async override Task<IResponse> GetInstruments(IRequest request)
        {
            return await GetInstrumentsInternal(request);
        }

        public override async Task<IResponse> GetTickers(IRequest request)
        {
            return await GetInstrumentTickersResponse(request);
        }

        public override async Task<IResponse> GetHistoricalData(IRequest request)
        {
            return await GetHistoricalDataInternal(request);
        }

        /// <summary>
        /// Opens a trades socket for the instrument. Every trade push goes to ProcessTradeResponse
        /// together with the caller's callbacks and the instrument. Spot maps to the SPOT product
        /// and futures to USDTFUTURES. The returned Guid identifies the socket for
        /// CloseWebSocketInstance.
        /// </summary>
        protected override Guid ConnectToTradesWebSocket(Model.Model.Instrument instrument,
            List<Action<string, IEnumerable<ICandle>>> liveCallbackList)
        {
            // The type is upper-cased before lookup. Anything other than FUTURE or SPOT throws
            // ArgumentOutOfRangeException.
            var marketType = (BitGetMarketType)GetProviderMarketType(instrument.Type.ToUpper());
            return _marketDataClient.ConnectToTradesWebSocket(
                new WebSocketMessageHandler<BitGetResponse<TradeResponseItem>>((response) =>
                {
                    ProcessTradeResponse(response, liveCallbackList, instrument);
                }), instrument.Symbol,
                marketType == BitGetMarketType.Spot ? BitGetProductType.SPOT : BitGetProductType.USDTFUTURES, IsTestMode);
        }

        protected override object GetProviderMarketType(string marketType)
        {
            // The argument is upper-cased again here, so callers passing mixed case still match.
            // The result is a boxed BitGetMarketType that the caller casts back.
            switch (marketType.ToUpper())
            {
                case BitGetConst.FUTURE:
                    return BitGetMarketType.Futures;
                case "SPOT":
                    return BitGetMarketType.Spot;
                default:
                    throw new ArgumentOutOfRangeException($"Type: {marketType} is invalid");
            }
        }

        /// <summary>
        /// The socket client is created lazily and only once, so a later Configure call with new
        /// keys does not replace an existing client.
        /// </summary>
        protected override void CreateWebSocketClient()
        {
            if (this._marketDataClient == null)
            {
                _marketDataClient = new DisposableBitGetWebSocketClient(this, _secretKey, _apiKey, _passphrase);
            }
        }

        /// <summary>
        /// Expects _marketDataClient to exist, meaning CreateWebSocketClient has run before this is
        /// called.
        /// </summary>
        protected override void CloseWebSocketInstance(Guid guid)
        {
            _marketDataClient.CloseWebSocketInstance(guid);
        }

        public async override Task ChangeOrder(IRequest request)
        {
            await ChangeOrderHandler(request);
        }

        /// <summary>
        /// A null instrument gives leverage 0 without any request being made.
        /// </summary>
        public override async Task<double> GetLeverage(Model.Model.Instrument instrument)
        {
            if (instrument == null)
            {
                return 0;
            }

            // Read through the account request, as GetMargin does; the futures orders are sent in
            // crossed margin, so the crossed leverage is theirs. A failed read (a spot pair has no
            // futures account) gives 0.
            try
            {
                var result = await GetAccount(new AccountRequest
                {
                    Symbol = instrument.Symbol,
                    ProductType = DEFAULT_FUTURES_PRODUCT,
                    MarginCoin = SettleCoin
                }).ConfigureAwait(false);
                // A null account result or null Data also gives 0.
                return result?.Data?.CrossedMarginLeverage ?? 0;
            }
            catch { }

            return 0;
        }

        public override async Task<bool> ChangeInitialLeverage(Model.Model.Instrument instrument, double leverage)
        {
            // A null instrument returns false without calling SetLeverage.
            if (instrument == null)
            {
                return false;
            }

            // Leverage is set for the USDT futures product with USDT as margin coin.
            return await SetLeverage(instrument, leverage);
        }

        /// <summary>
        /// Closes the market-data sockets first, then the private user-data socket if one is open.
        /// </summary>
        public override void Disconnect()
        {
            UnsubcribeMarketDataWebSockets();
            // The logged-in private socket is closed too, so a reconnect does not open a second one.
            if (_userDataWsResult != Guid.Empty)
            {
                _UserDataClient.CloseWebSocketInstance(_userDataWsResult);
                // Guid.Empty marks that no private socket is open, so a second Disconnect skips
                // the close.
                _userDataWsResult = Guid.Empty;
            }
        }
        
        /// <summary>
        /// Builds a candle request for the chosen window. Category carries the upper-cased
        /// instrument type, Granularity comes from the series value and the abbreviation of the
        /// series type, and Limit is fixed at 100 candles.
        /// </summary>
        public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate,
            DateTime endDate)
        {
            // The instrument's own type chooses the market (SelectedType is only the series window's
            // optional filter). Any type other than SPOT produces a futures request.
            var type = dataSeriesParams.Instrument.Type.ToUpper();
            if (type == SPOT_INSTRUMENT_TYPE)
            {
                var request = new SpotCandleSticksRequest()
                {
                    Symbol = dataSeriesParams.Instrument.Symbol,
                    StartTime = startDate,
                    EndTime = endDate,
                    Category = type,
                    Granularity = GetBitGetTimeInterval(dataSeriesParams.DataSeriesValue, EnumHelper.ToAbbr(dataSeriesParams.DataSeriesType), type),
                    Limit = 100
                };

                if (request.Limit == 0 || (request.Limit > 100))
                {
                    request.Limit = 100;
                }
    
                // The request carries the client's test-mode flag, so it targets the same
                // environment as the client.
                request.IsTestMode = this.IsTestMode;
                return request;    
            }

            // Any type that is not spot falls through to here.
            var futuresRequest = new FuturesCandleSticksRequest()
            {
                Symbol = dataSeriesParams.Instrument.Symbol,
                StartTime = startDate,
                EndTime = endDate,
                Category = type,
                Granularity = GetBitGetTimeInterval(dataSeriesParams.DataSeriesValue, EnumHelper.ToAbbr(dataSeriesParams.DataSeriesType), type),
                Limit = 100,
                ProductType = "USDT-FUTURES"
            };

            if (futuresRequest.Limit == 0 || (futuresRequest.Limit > 100))
            {
                futuresRequest.Limit = 100;
            }

            futuresRequest.IsTestMode = this.IsTestMode;
            return futuresRequest;
        }

        /// <summary>
        /// Returns null when no instrument is selected.
        /// </summary>
        public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            if (dataSeriesParams.Instrument == null)
            {
                return null;
            }

            // A case-sensitive "SPOT" test of the selected type. Both branches ask for 50 levels.
            if (dataSeriesParams.SelectedType == "SPOT")
            {
                return new SpotDepthRequest()
                {
                    MarketType = BitGetMarketType.Spot,
                    Symbol = dataSeriesParams.Instrument.Symbol,
                    Limit = AppConstants.OrderBookLevels
                };
            }
            // The futures depth request spells the product type in lower case, unlike the candle
            // request above.
            return new FuturesDepthRequest()
            {
                MarketType = BitGetMarketType.Futures,
                Symbol = dataSeriesParams.Instrument.Symbol,
                ProductType = "usdt-futures",
                Limit = AppConstants.OrderBookLevels
            };
        }
    }
}
