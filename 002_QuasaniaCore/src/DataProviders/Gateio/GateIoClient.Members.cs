using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.GateIo.Enums;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.DataProviders.GateIo.Models.Request;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Error;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.GateIo.Websockets.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;
using HistoricalCandle = Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes.Candle;
using Order = Quasania.Core.Market.Order;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>
    /// The members the other pieces of the client use and none declares: the depth books and
    /// queues under the names the pieces give them, the REST helpers of the account and market
    /// calls, the candle and order requests, and the futures depth handler.
    /// </summary>
    public partial class GateIoClient : CommonClient
    {
        #region Fields

        private const string RestHost = "https://api.gateio.ws";

        /// <summary>How long a cancel may take, passed as the receive window.</summary>
        private const int DeleteRequestTimeout = 5000;

        /// <summary>A price-triggered order waits a day for its price.</summary>
        private const int TriggerExpiration = 86400;

        /// <summary>Candle intervals by their length in minutes.</summary>
        private static readonly Dictionary<int, KLineInterval> KLineIntervalsByMinutes = new Dictionary<int, KLineInterval>
        {
            { 1, KLineInterval.OneMinute },
            { 5, KLineInterval.FiveMinutes },
            { 15, KLineInterval.FifteenMinutes },
            { 30, KLineInterval.ThirtyMinutes },
            { 60, KLineInterval.OneHour },
            { 240, KLineInterval.FourHours },
            { 480, KLineInterval.EightHours },
            { 1440, KLineInterval.OneDay },
            { 10080, KLineInterval.SevenDays },
            { 43200, KLineInterval.ThirtyDays }
        };

        private GateIoRestClientManager _restClientManagerValue;

        /// <summary>The last spot trade price.</summary>
        private double _lastSpotPrice;

        /// <summary>Serialises the live candle callbacks.</summary>
        private readonly object _liveCandleLock = new object();

        /// <summary>The spot depth books by symbol.</summary>
        private readonly ConcurrentDictionary<string, OrderBook> amt = new ConcurrentDictionary<string, OrderBook>();

        /// <summary>The futures depth books by contract.</summary>
        private readonly ConcurrentDictionary<string, OrderBook> ams = new ConcurrentDictionary<string, OrderBook>();

        /// <summary>The user id of the key's account; the private futures channels need it.</summary>
        private long _userId;

        /// <summary>The levels of a spot depth snapshot asked over REST.</summary>
        private int customDepth = 100;

        #endregion

        #region The same fields under the names the pieces give them

        private GateIoRestClientManager _restClientManager => _restClientManagerValue ??= CreateRestClientManager();

        private DisposableGateIoWebSocketClient _depthSocket
        {
            get => _disposableWebSocketClient;
            set => _disposableWebSocketClient = value;
        }

        private DisposableGateIoWebSocketClient _gateIoWebSocketClient
        {
            get => _disposableWebSocketClient;
            set => _disposableWebSocketClient = value;
        }

        private Websockets.UserDataWebSocketMessages _interfaceManager => _userDataWebSocketMessages;

        private ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest> _requests => _orderBookRequestSubscriptions;

        private ConcurrentDictionary<string, OrderBook> _depths => amt;

        private ConcurrentDictionary<string, OrderBook> OrderBooksDepthSpot => amt;

        private ConcurrentDictionary<string, OrderBook> DepthSpotSnapshots => amt;

        private ConcurrentDictionary<string, OrderBook> DepthFutureSnapshots => ams;

        private ConcurrentQueue<SpotOrderBookUpdateResponse> _depthUpdateQueue => _messageQueue;

        private List<SpotOrderBookUpdateResponse> _depthUpdates => _last10Bids;

        private System.Threading.SemaphoreSlim _depthSemaphore => _spotReplayLock;

        private BaseSpotOrderBookResponse _depthSnapshot
        {
            get => _orderBook;
            set => _orderBook = value;
        }

        private BaseSpotOrderBookResponse bookResponseGL
        {
            get => _orderBook;
            set => _orderBook = value;
        }

        private Guid _spotUserDataConnectionId
        {
            get => _privateSpotGuid;
            set => _privateSpotGuid = value;
        }

        private Guid _futuresUserDataConnectionId
        {
            get => _privateFutureGuid;
            set => _privateFutureGuid = value;
        }

        /// <summary>The depth levels a futures book keeps and reports.</summary>
        private int Levels { get; set; } = 20;

        #endregion

        #region REST helpers

        /// <summary>
        /// The client's REST calls behind the strategies of the account, order and leverage
        /// queries.
        /// </summary>
        private GateIoRestClientManager CreateRestClientManager()
        {
            return new GateIoRestClientManager
            {
                GetServerTimeMethodStrategy = new GetServerTimeMethodStrategy(() => _apiProcessor.ProcessGetRequest<object>(GateIoEndpoints.GetServerTime())),
                GetSpotPriceTriggeredOrders = new GetSpotPriceTriggeredOrdersMethodStrategy(GetSpotPriceTriggeredOpenedOrdersAsync),
                GetFutureOrdersMethodStrategy = new GetFutureOrdersMethodStrategy(GetFuturesOpenedOrders),
                GetFuturePriceTriggeredOrders = new GetFuturePriceTriggeredOrdersMethodStrategy(GetFuturesPriceTriggeredOpenedOrders),
                GetPositionsMethodStrategy = new GetPositionsMethodStrategy(GetPositionsAsync),
                GetLeverageMethodStrategy = new GetLeverageMethodStrategy(GetFuturesPositionInformation),
                ChangeInitialLeverageMethodStrategy = new ChangeInitialLeverageMethodStrategy(ChangeLeverage)
            };
        }

        /// <summary>A public GET of host/path with the given query (none when empty).</summary>
        private Task<HttpResponseMessage> SendRequestAsync(string host, string path, string parameters = null)
        {
            var query = string.IsNullOrEmpty(parameters) ? string.Empty : "?" + parameters;
            return _requestClient.GetRequest(new Uri($"{host}/{path}{query}"));
        }

        /// <summary>
        /// A signed GET of host/path: the key, the Unix-seconds timestamp and the signature of
        /// the request go in the KEY, Timestamp and SIGN headers.
        /// </summary>
        private Task<HttpResponseMessage> SendSignedRequestAsync(string host, string path)
        {
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var signature = GetSignedStringValue<object>(HttpMethod.Get.Method, "/" + path, timestamp);
            var headers = new Dictionary<string, string>
            {
                { "KEY", _apiKey },
                { "Timestamp", timestamp.ToString(CultureInfo.InvariantCulture) },
                { "SIGN", signature }
            };
            return _requestClient.GetRequest(new Uri($"{host}/{path}"), headers);
        }

        /// <summary>
        /// Reads a successful answer as T; an error answer throws a GateIoException with the
        /// exchange's error.
        /// </summary>
        private async Task<T> ParseToSimpleResponse<T>(HttpResponseMessage response)
        {
            var content = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                var error = JsonConvert.DeserializeObject<GateIoError>(content) ?? new GateIoError();
                error.RequestMessage = response.RequestMessage?.RequestUri?.ToString();
                throw new GateIoException($"{(int)response.StatusCode} {response.ReasonPhrase}", error);
            }
            return JsonConvert.DeserializeObject<T>(content);
        }

        /// <summary>The BTC-settled futures account.</summary>
        private async Task<FuturesBalanceInformation> GetFuturesBtcAccountsAsync()
        {
            return await ParseToSimpleResponse<FuturesBalanceInformation>(
                await SendSignedRequestAsync(RestHost, "api/v4/futures/btc/accounts"));
        }

        /// <summary>The highest leverage of a USDT futures contract, from the contract list.</summary>
        private async Task<double> GetGateioSymbolMaxLeverage(Instrument instrument)
        {
            var contracts = await GetFuturesInstruments(null, Constants.Settle);
            return contracts?.FirstOrDefault(a => a.Name == instrument.Symbol)?.LeverageMax ?? 0;
        }

        #endregion

        #region Candles

        /// <summary>
        /// The candle interval of a series: its value in its unit ("m" or none for minutes, "h",
        /// "d", "w", "M"); a length Gate has no candles of, and series of ticks, ranges or volume,
        /// are built from one-minute candles.
        /// </summary>
        private KLineInterval ConvertDataSeriesValueToTimeString(int value, string unit)
        {
            var minutes = unit switch
            {
                "h" => value * 60,
                "d" => value * 1440,
                "w" => value * 10080,
                "M" => value * 43200,
                "m" or "" => value,
                _ => 1
            };
            return KLineIntervalsByMinutes.TryGetValue(minutes, out var interval) ? interval : KLineInterval.OneMinute;
        }

        /// <summary>
        /// The candles of a spot pair or futures contract from Start to End (now when not set).
        /// Gate refuses a request that has from, to and limit together and answers at most
        /// Limit candles, so the range is asked in windows of Limit candles with from and to
        /// only. The candles come oldest first, each once.
        /// </summary>
        private async Task<IResponse> GetHistoricalDataAsync(KLineCandlestickRequestBase request)
        {
            var response = new HistoricalDataResponse { IsSucceed = true };
            var symbol = (request as SpotKLineCandlestickRequest)?.Symbol ?? (request as FutureKLineCandlestickRequest)?.Symbol;
            var minutes = KLineIntervalsByMinutes.First(a => a.Value == request.Interval).Key;
            var window = TimeSpan.FromMinutes(minutes * (double)(request.Limit ?? Constants.Min_candles));
            var end = request.End ?? DateTime.UtcNow;
            var from = request.Start ?? end - window;
            var candles = new SortedDictionary<DateTime, HistoricalCandle>();

            request.Limit = null;
            try
            {
                while (from < end)
                {
                    request.Start = from;
                    request.End = from + window < end ? from + window : end;
                    if (request is SpotKLineCandlestickRequest)
                    {
                        // [time, quote volume, close, high, low, open, base volume, closed]
                        foreach (var row in await GetSpotCandleSticksAsync(request) ?? new List<List<string>>())
                        {
                            var time = DateTimeOffset.FromUnixTimeSeconds(long.Parse(row[0], CultureInfo.InvariantCulture)).UtcDateTime;
                            candles[time] = NewCandle(symbol, time, row[5], row[3], row[4], row[2], row[6]);
                        }
                    }
                    else
                    {
                        foreach (var item in await GetFuturesCandleSticks(request, Constants.Settle) ?? new List<FutureCandlestickResponseItem>())
                        {
                            var time = DateTimeOffset.FromUnixTimeSeconds(item.Time).UtcDateTime;
                            candles[time] = new HistoricalCandle { Symbol = symbol, Time = time, Open = item.Open, High = item.High, Low = item.Low, Close = item.Close, Volume = item.Volume };
                        }
                    }
                    from = request.End.Value.AddSeconds(1);
                }
            }
            catch (Exception ex)
            {
                response.IsSucceed = false;
                response.Message = ex.Message;
            }

            response.Candles = candles.Values.Cast<IHistoricalCandle>().ToList();
            return response;
        }

        private static HistoricalCandle NewCandle(string symbol, DateTime time, string open, string high, string low, string close, string volume)
        {
            return new HistoricalCandle
            {
                Symbol = symbol,
                Time = time,
                Open = double.Parse(open, CultureInfo.InvariantCulture),
                High = double.Parse(high, CultureInfo.InvariantCulture),
                Low = double.Parse(low, CultureInfo.InvariantCulture),
                Close = double.Parse(close, CultureInfo.InvariantCulture),
                Volume = double.Parse(volume, CultureInfo.InvariantCulture)
            };
        }

        #endregion

        #region Depth

        /// <summary>
        /// Keeps only the Levels best prices per side of a spot book when the book is limited.
        /// </summary>
        private void UpdateDepthDataSaved(string symbol, OrderBookLimit limit)
        {
            if (limit == OrderBookLimit.Limited && amt.TryGetValue(symbol, out var book))
            {
                if (book.Levels == 0)
                {
                    book.Levels = Levels;
                }
                book.TruncateBids();
                book.TruncateAsks();
            }
        }

        /// <summary>
        /// Applies a futures book message to the contract's book (a full book replaces it, a
        /// change updates it, size 0 removing a level) and hands the book to the contract's
        /// depth callbacks. Messages of contracts nobody subscribed are dropped.
        /// </summary>
        private void GetOrderBookFutureUpdates(GateIoWebSocketResponse<FutureOrderBookResponse> response)
        {
            var update = response?.Result;
            if (update?.StreamName == null || !_depthFuturesCallbacks.TryGetValue(update.StreamName, out var callbacks))
            {
                return;
            }

            var book = ams.GetOrAdd(update.StreamName, _ => new OrderBook { Levels = Levels });
            var isFull = update.IsFull == true;
            if (isFull)
            {
                book.Clear();
            }
            foreach (var ask in update.Asks)
            {
                book.Update(MarketDataType.Ask, ParseLevelValue(ask[0]), ParseLevelValue(ask[1]));
            }
            foreach (var bid in update.Bids)
            {
                book.Update(MarketDataType.Bid, ParseLevelValue(bid[0]), ParseLevelValue(bid[1]));
            }

            lock (_depthLock)
            {
                foreach (var callback in callbacks)
                {
                    callback?.Invoke(update.StreamName, new OrderBookResult { Snapshot = book, IsNewBook = isFull, IsIncrement = !isFull, Limit = Levels }, null);
                }
            }
        }

        private static double ParseLevelValue(string value)
        {
            double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result);
            return result;
        }

        #endregion

        #region Orders

        /// <summary>
        /// The state of a pushed spot order, as the order updates read it: filled (or finished)
        /// orders are Filled, cancelled ones Cancelled, open ones Submitted.
        /// </summary>
        private OrderState GetOrderStatus(SpotOrderFinishAsStatus finishAs) =>
            finishAs switch
            {
                SpotOrderFinishAsStatus.Filled or SpotOrderFinishAsStatus.Finished => OrderState.Filled,
                SpotOrderFinishAsStatus.Cancelled => OrderState.Cancelled,
                _ => OrderState.Submitted
            };

        /// <summary>
        /// The state of a pushed futures order: a finished order is Filled when it finished as
        /// "filled", otherwise Cancelled; an open one is Submitted.
        /// </summary>
        private OrderState GetFutureOrderStatus(FuturePriceTriggeredOrderStatus status, string finishAs) =>
            status == FuturePriceTriggeredOrderStatus.Finished
                ? finishAs == "filled" ? OrderState.Filled : OrderState.Cancelled
                : OrderState.Submitted;

        /// <summary>
        /// The state of a pushed futures price-triggered order: a finished one is Filled when it
        /// succeeded (fired), otherwise Cancelled; one still waiting is Submitted.
        /// </summary>
        private OrderState GetFuturesAutoOrderStatus(FuturePriceTriggeredOrderStatus status, string finishAs) =>
            status == FuturePriceTriggeredOrderStatus.Finished
                ? finishAs == GateIoConstants.OrderFinishAs.Succeeded ? OrderState.Filled : OrderState.Cancelled
                : OrderState.Submitted;

        /// <summary>
        /// Places an order of the terminal: limit and market orders as spot or futures orders,
        /// stop orders as price-triggered orders whose put (spot) or initial (futures) order
        /// carries the limit price. The order goes out with its Guid as Gate's client text (a new
        /// one when it has none) and is kept under it, so cancels and the order updates of the
        /// user-data streams find it. The options' time in force, post-only and reduce-only take
        /// the place of the order's when given.
        /// </summary>
        private async Task SubmitOrder(Order order, CommonTradingOptions tradingOptions)
        {
            if (string.IsNullOrEmpty(order.Guid))
            {
                order.Guid = GetOrderId(order.Instrument);
            }
            _orderCollection ??= new Dictionary<string, Order>();
            _orderCollection[order.Guid] = order;

            var side = Convert(order.OrderAction);
            var isMarket = order.OrderType is Core.Enums.OrderType.Market or Core.Enums.OrderType.StopMarket;
            var isTrigger = order.OrderType is Core.Enums.OrderType.Stop or Core.Enums.OrderType.StopMarket or Core.Enums.OrderType.StopLimit;
            var postOnly = tradingOptions?.PostOnly ?? order.PostOnly;
            var reduceOnly = tradingOptions?.ReduceOnly ?? order.ReduceOnly;
            var timeInForce = isMarket
                ? (tradingOptions?.TimeInForce ?? order.TimeInForce) == Common.Enums.TimeInForce.FOK ? GateIoTimeInForce.FOK : GateIoTimeInForce.IOC
                : ToTimeInForceType(tradingOptions?.TimeInForce ?? order.TimeInForce, postOnly);

            if (order.Instrument.Type.ToUpper() == Constants.SPOT)
            {
                // A market buy is sized in the quote currency.
                var amount = isMarket && side == Enums.OrderSide.Buy ? GetQuoteFromBaseValue(order, order.Instrument.Type) : order.Quantity;
                if (isTrigger)
                {
                    var triggered = await CreateSpotPriceTriggeredOrder(new CreateSpotPriceTriggeredOrderRequest
                    {
                        Market = order.Instrument.Symbol,
                        Trigger = new TriggerRuleModel { Price = order.StopPrice, Rule = side == Enums.OrderSide.Buy ? ">=" : "<=", Expiration = TriggerExpiration },
                        PutModel = new Models.Request.PutModel { Type = isMarket ? SpotOrderType.Market : SpotOrderType.Limit, Side = side, Price = isMarket ? order.StopPrice : order.LimitPrice, Amount = amount, Account = "normal", TimeInForce = timeInForce, Text = order.Guid }
                    });
                    order.RealId = triggered.Id;
                }
                else
                {
                    var placed = await CreateSpotOrder(new CreateSpotOrderRequest
                    {
                        Text = order.Guid,
                        CurrencyPair = order.Instrument.Symbol,
                        Type = isMarket ? SpotOrderType.Market : SpotOrderType.Limit,
                        Account = order.IsMargin || tradingOptions?.Margin == true ? "margin" : null,
                        Side = side,
                        Amount = amount,
                        Price = order.LimitPrice,
                        TimeInForce = timeInForce,
                        PostOnly = postOnly
                    });
                    order.RealId = placed.Id;
                }
            }
            else if (order.Instrument.Type.ToUpper() == Constants.FUTURE)
            {
                // Futures sizes are whole contracts, negative to sell.
                var size = (long)Math.Abs(order.Quantity) * (side == Enums.OrderSide.Buy ? 1 : -1);
                if (isTrigger)
                {
                    var triggered = await CreateFuturePriceTriggeredOrders(new CreateFuturePriceTriggeredOrderRequest
                    {
                        InitialModel = new InitialModel { Contract = order.Instrument.Symbol, Size = (int)size, Price = isMarket ? 0 : order.LimitPrice, TimeInForce = timeInForce, Text = order.Guid, ReduceOnly = reduceOnly },
                        TriggerModel = new Models.Request.TriggerModel { Price = order.StopPrice, Rule = side == Enums.OrderSide.Buy ? 1 : 2, Expiration = TriggerExpiration }
                    });
                    order.RealId = triggered.Id;
                }
                else
                {
                    var placed = await CreateFutureOrders(new CreateFutureOrderRequest
                    {
                        Contract = order.Instrument.Symbol,
                        Size = size,
                        Price = isMarket ? 0 : order.LimitPrice,
                        TimeInForce = timeInForce,
                        Text = order.Guid,
                        ReduceOnly = reduceOnly,
                        PostOnly = postOnly
                    });
                    order.RealId = placed.Id;
                }
            }
            else
            {
                throw new InvalidOperationException(Constants.Invalid_Instruments_Type + order.Instrument.Type);
            }

            order.OrderState = OrderState.Submitted;
            OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
        }

        #endregion
    }
}
