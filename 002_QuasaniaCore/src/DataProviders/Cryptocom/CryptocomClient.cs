/*
 * Connects a trading program to one exchange, covering market data, account streams and order
 * entry. Configure must run first: it builds the API processor that signs private REST calls and
 * caches public ones. Connect then starts the private socket, restarts it on loss and hands off to
 * ConnectUserData, after which InitAccount authenticates and subscribes to balance, position and
 * order streams. Tickers, candles and depth go through the same processor and sockets. Order
 * submission maps the program's order onto an exchange request, sends it over the private socket,
 * then polls briefly for the order updates of the user channel to mark it submitted.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.WebSockets;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Cryptocom.Internal;
using Quasania.Core.DataProviders.Cryptocom.Models;
using Quasania.Core.DataProviders.Cryptocom.Models.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.Request.Custom;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.Response.Base;
using Quasania.Core.DataProviders.Cryptocom.Models.Shared;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSocket.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base;
using Quasania.Core.DataProviders.Cryptocom.Websockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.DataProviders.Extensions;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Position = Quasania.Core.DataProviders.Cryptocom.Models.Response.Position;
using TimeInForce = Quasania.Core.DataProviders.Common.Enums.TimeInForce;

namespace Quasania.Core.DataProviders.Cryptocom;

public partial class CryptocomClient : CommonClient
{
    /// <summary>
    /// Created by Connect and read by InitAccount and order submission, so Connect must run before
    /// either or this field is still null.
    /// </summary>
    private DisposableCryptocomWebSocketClient _privateWebSocketClient;
    
    private const string PrivateConnectionMethod = "public/auth";

    /// <summary>
    /// Built once in the constructor and shared with the private socket. Besides routing incoming
    /// messages to handlers, it holds the reply assignments that authentication and order
    /// submission poll for.
    /// </summary>
    private readonly UserDataWebSocketMessages _privateSupportedWebSocketMessages;

    /// <summary>
    /// Links each depth callback to the request it subscribed with; UnSubscribeFromDepth drops the
    /// callback's entry.
    /// </summary>
    private readonly ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest> _depthCallbackToRequest =
        new();
    
    private readonly List<string> _activeSpotDepthSubscriptions = new List<string>();
    private readonly List<string> _activeFuturesDepthSubscriptions = new List<string>();

    private readonly ConcurrentDictionary<string, OrderBook> _futuresPerpOrderBooks = new ConcurrentDictionary<string, OrderBook>();

    /// <summary>
    /// Stays Guid.Empty until an authentication reply is seen; InitAccount treats Empty as a failed
    /// login.
    /// </summary>
    private Guid _accountConnectionId;

    // Set once the account streams are subscribed.
    private bool AccountReady { get; set; }

    private const string PrivateConnectionApiKey = "ASKO";

    // The exchange's own processor: the pieces call its request helpers besides IAPIProcessor.
    private new APIProcessor _apiProcessor;

    // The market-data and private sockets (one client), the private socket's id, and the order
    // books a depth message is applied to.
    private DisposableCryptocomWebSocketClient _webSocketClient;
    private Guid _userDataSocketId;
    private ConcurrentDictionary<string, OrderBook> _currentOrderBooks;
    private List<string> _spotPairs = new List<string>();
    private List<string> _futuresPairs = new List<string>();

    private readonly object _lastCandleLock = new object();
    private readonly ErrorLogger _logger = new ErrorLogger();

    /// <summary>
    /// Quantities are expressed in the base asset only. Without a configuration, Configure must be
    /// called before any request, because _apiProcessor stays unset until then.
    /// </summary>
    public CryptocomClient(ClientConfiguration configuration = null)
    {
        _requestClient = new RequestClient();
        QntTypes = new List<QntType> { QntType.BaseAsset };

        // Each kind of private message is routed to this client's own method: book snapshots and
        // increments, balances, orders, positions and connection status.
        _privateSupportedWebSocketMessages = new UserDataWebSocketMessages
        {
            BookSnapshotMessageHandler = UpdateSnapshotBooks,
            BookUpdateMessageHandler = UpdateIncrementBooks,
            BalanceMessageHandler =
                ProcessBalanceResponse,
            OrdersMessageHandler = ProcessOpenOrdersResponse,
            PositionsMessageHandler =
                UpdatePositions,
            ConnectionStatusHandler =
                ConnectionStatusMessageHandler
        };

        if (configuration != null) Configure(configuration);
    }

    /// <summary>
    /// A new processor and a new cache manager replace any earlier ones, so responses cached under
    /// a previous configuration are no longer read. The request client from the constructor is
    /// reused.
    /// </summary>
    public override void Configure(ClientConfiguration configuration)
    {
        _apiKey = configuration.ApiKey;
        _secretKey = configuration.SecretKey;
        ConnectionId = configuration.ConnectionId;
        IsTestMode = configuration.IsTestMode;

        _apiProcessor = new APIProcessor(configuration.ApiKey, configuration.SecretKey, new APICacheManager());
        _apiProcessor.SetCacheTime(configuration.CacheTime);
        _apiProcessor.RequestClient = _requestClient;
        // Private requests are signed as GetSignature signs them.
        _apiProcessor.Signature = GetSignature;
    }

    /// <summary>
    /// The request argument is not read. The private socket is recreated on every call, with its
    /// message table attached before Start so no early message misses its handler.
    /// </summary>
    public override async Task<bool> Connect(IRequest request)
    {
        var settings = new WebSocket2Settings(CryptocomEndpoints.PrivateWs, 3000);

        _privateWebSocketClient = new DisposableCryptocomWebSocketClient(settings, false);
        _privateWebSocketClient.Messages = _privateSupportedWebSocketMessages;

        // Every raw message goes to the client's dispatcher, which picks a handler from the table
        // set above.
        _privateWebSocketClient.MessageReceived = async message =>
        {
            await _privateWebSocketClient.HandleMessageAsync(message);
        };

        // On connection loss the same client is started again. The Start call is not awaited, so
        // the handler returns at once.
        _privateWebSocketClient.ConnectionLost = status =>
        {
            _privateWebSocketClient.Start();
        };

        await _privateWebSocketClient.Start();

        // The order, position and asset collections and, with an API key, the private socket of
        // the account streams and amendments; a failure leaves its reason in Message.
        return await ConnectUserData();
    }

    private object CreateInstruments(object data)
    {
        return 0.0;
    }

    /// <summary>
    /// Tick and lot sizes arrive as strings and are parsed with the invariant culture. "0.01" gives
    /// 0.01, while an empty or unparsable value leaves 0.0. Notional is always 0.0 here.
    /// </summary>
    private CryptocomInstrument CreateInstrument(CryptocomInstrumentResponseItem instrument, object instrumentsCache, CryptocomMarketType type)
    {
        double tickSize = 0.0;
        if (!string.IsNullOrEmpty(instrument.PriceTickSize) && double.TryParse(instrument.PriceTickSize,
                System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture,
                out double tickSizeResult))
        {
            tickSize = tickSizeResult;
        }

        double lotSize = 0.0;
        if (!string.IsNullOrEmpty(instrument.QtyTickSize) && double.TryParse(instrument.QtyTickSize,
                System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture,
                out double lotSizeResult))
        {
            lotSize = lotSizeResult;
        }

        return new CryptocomInstrument(){
                    Symbol = instrument.Symbol,
                    BaseAsset = instrument.BaseCurrency,
                    QuoteAsset = instrument.QuoteCurrency,
                    MinLotSize = lotSize,
                    Notional = 0.0,
                    Type = type,
                    TickSize = tickSize
        };
    }

    /// <summary>
    /// Each market is read through _apiProcessor.GetData under its own key, with a factory that
    /// calls the private overload below. A null answer for either market counts as an empty list,
    /// so one failing market still returns the other's tickers.
    /// </summary>
    public override async Task<IResponse> GetTickers(IRequest request)
    {
        var response = await _apiProcessor.GetData("TICKERS", () => GetTickers(request, CryptocomMarketType.Spot));

        var response2 = await _apiProcessor.GetData("FUTURES_TICKERS",
            () => GetTickers(request, CryptocomMarketType.Futures));

        // Both markets are joined in a new list, so the cached spot answer is left unchanged.
        var tickers = (response?.Result?.Tickers ?? new()).Concat(response2?.Result?.Tickers ?? new());

        // The connection reads last price and volume per symbol.
        return new InstrumentTickersResponse
        {
            InstrumentTickers = tickers.Select(x => new InstrumentTicker
            {
                Symbol = x.Symbol,
                LastPrice = double.TryParse(x.LatestPrice, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var price) ? price : 0,
                Volume = double.TryParse(x.Volume24h, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var volume) ? volume : 0
            }).ToList() ?? new List<InstrumentTicker>()
        };
    }

    /// <summary>
    /// Spot tickers are requested with a 3-second cache time and all other markets with 60 minutes.
    /// Each ticker is stamped with its market type so the merged list in GetTickers keeps its
    /// origin. A null response yields null, which the caller replaces with an empty list.
    /// </summary>
    private async Task<TickersResponse> GetTickers(IRequest request, CryptocomMarketType marketType)
    {
        var response = await _apiProcessor.SendPublicRequest<GetResponse<TickersResponse>>(
            CryptocomGetEndopoints.Tickers, 
            new TickersRequest()
            {
                MarketType = marketType
            }, 
            marketType == CryptocomMarketType.Spot? TimeSpan.FromSeconds(3) : TimeSpan.FromMinutes(60)
        );

        if (response?.Result != null)
        {
            response.Result.Tickers.ForEach(x => x.MarketType = marketType);
        }

        return response?.Result;
    }

    public async Task<object> GetInstrument(IRequest request)
    {
        return null;
    }

    public Task<IResponse> FindInstruments(IRequest request)
    {
        return null;
    }

    /// <summary>
    /// Kline requests take a separate path. Any other request is read with two independent casts,
    /// so fields of a type the request is not become null in the candles request.
    /// </summary>
    public override async Task<IResponse> GetHistoricalData(IRequest request)
    {
        // GetHistoricalDataRequest builds a GetKlinesCandlesticksRequest.
        if (request is GetKlinesCandlesticksRequest klinesRequest)
        {
            var klines = await KlineCandleStickAsync(klinesRequest);
            return ToHistoricalData(klines.Result?.Data, klines.ErrorMessage);
        }

        var symbolRequest = request as HistoryDataRequest;
        var timeRange = request as TimeRangeDataRequest;

        // The cache time is the processor's public cache time, or 30 seconds when that is unset.
        var response = await _apiProcessor.SendPublicRequest<GetResponse<CryptocomCandles>>(
            CryptocomGetEndopoints.Candles,
            new CandlesRequest
            {
                Symbol = symbolRequest?.Symbol,
                Interval = symbolRequest?.BarsPeriodType.ToString(),
                Limit = symbolRequest?.BarsCount,
                TimeSpan = timeRange,
                TimeHistoryRetriever = symbolRequest?.TimeHistoryRetriever
            },
            TimeSpan.FromSeconds((this._apiProcessor.PublicCacheTime) ?? 30.0));

        return ToHistoricalData(response?.Result?.Candles, response?.Message);
    }

    /// <summary>
    /// The candles as the program reads them; candles with a zero low are dropped.
    /// </summary>
    private static HistoricalDataResponse ToHistoricalData(List<CandleStickData> candles, string message)
    {
        // Success depends only on the list being non-null, so a request that returns no candles
        // still succeeds, with an empty list. A failed request gives IsSucceed false, its message
        // and an empty list.
        return new HistoricalDataResponse
        {
            IsSucceed = candles != null,
            Message = message,
            Candles = candles?.Where(x => x.Low != 0.0).Cast<IHistoricalCandle>().ToList() ?? new List<IHistoricalCandle>()
        };
    }

    /// <summary>
    /// Requests other than DepthDataRequest are ignored. Futures requests use the futures
    /// dictionaries, and every other market type uses the spot ones.
    /// </summary>
    public override void UnSubscribeFromDepth(
        IRequest request,
        Action<string, OrderBookResult, int?> depthCallback)
    {
        if (!(request is DepthDataRequest depthDataRequest))
            return;

        ConcurrentDictionary<string, Guid> subscriptions;
        ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> callbacks;
        ConcurrentDictionary<string, OrderBook> orderBooks;

        if (depthDataRequest.MarketType == CryptocomMarketType.Futures)
        {
            subscriptions = _depthFuturesSubscriptions;
            callbacks = _depthFuturesCallbacks;
            orderBooks = futuresOrderBooks;
        }
        else
        {
            subscriptions = _depthSpotSubscriptions;
            callbacks = _depthSpotCallbacks;
            orderBooks = spotOrderbooks;
        }

        if (callbacks.ContainsKey(depthDataRequest.Symbol) && callbacks.TryGetValue(depthDataRequest.Symbol, out var symbolCallbacks))
        {
            // The callback's request entry is dropped before the count check, so it goes whether
            // or not the socket is closed.
            _depthCallbackToRequest.TryRemove(depthCallback, out _);

            // Other listeners remain on this symbol, so only this callback is removed and the
            // socket and book stay. With two callbacks on one symbol, the first unsubscribe lands
            // here and the second closes everything.
            if (symbolCallbacks.Count > 1)
            {
                symbolCallbacks.Remove(depthCallback);
                return;
            }

            // For the last callback, the socket is closed first, then the book is dropped, then
            // the symbol's callback list is removed.
            if (subscriptions.ContainsKey(depthDataRequest.Symbol))
            {
                subscriptions.TryRemove(depthDataRequest.Symbol, out var subscriptionId);
                _webSocketClient.CloseWebSocketInstance(subscriptionId, false);
            }

            if (orderBooks.ContainsKey(depthDataRequest.Symbol))
            {
                orderBooks.TryRemove(depthDataRequest.Symbol, out _);
            }

            if (callbacks.TryRemove(depthDataRequest.Symbol, out var removedCallbacks))
            {
                removedCallbacks.Remove(depthCallback);
            }
        }
    }

    /// <summary>
    /// Nothing is sent unless the private socket is open. In that case the current AccountReady is
    /// returned: false before the first success, true after it.
    /// </summary>
    public override async Task<bool> InitAccount()
    {
        try
        {
            if (_privateWebSocketClient.Client is { State : System.Net.WebSockets.WebSocketState.Open })
            {
                await TryAuthenticateAsync();

                if (_accountConnectionId == Guid.Empty)
                {
                    return false;
                }
                
                // The account id goes into the message table before the three subscriptions are
                // sent. Balance, positions and orders are subscribed in that order, and
                // AccountReady is set only when all three calls return without throwing.
                _privateSupportedWebSocketMessages.AccountConnectionId = _accountConnectionId;
                await SubscribeBalance();
                await SubscribePositions();
                await SubscribeOrders();

                AccountReady = true;
            }
            return AccountReady;
        }
        catch (Exception ex)
        {
            // Any failure, including one from the helpers below, reaches the caller as a
            // QuasaniaException wrapping the original.
            throw new QuasaniaException("Error during InitAccount", new QuasaniaError(), ex);
        }
    }

    /// <summary>
    /// Sends the login over the private socket, tags the reply with the "Authentication" channel
    /// and registers it with the message table. It then polls that channel's assignment until it
    /// reports subscribed.
    /// </summary>
    private async Task TryAuthenticateAsync()
    {
        try
        {
            var authenticationResult = await _privateWebSocketClient.Authenticate(_apiKey, _secretKey);

            authenticationResult.SetChannel("Authentication");

            _privateSupportedWebSocketMessages.AssignIncomeMessageAssignment(authenticationResult);

            IncomeWebSocketMessageAssignment.Assignment authResult = 
                _privateSupportedWebSocketMessages.GetAssignment(authenticationResult.Channel, true);

            int attempts = 0;
            
            // The poll checks every 10 ms and gives up after 100 waits, about one second. On
            // timeout it returns without error and leaves _accountConnectionId as it was.
            while (authResult.IsSubscribed == false)
            {
                authResult =
                    _privateSupportedWebSocketMessages.GetAssignment(authenticationResult.Channel, true);

                if (attempts == 100)
                {
                    return;
                }
                
                attempts++;
                await Task.Delay(10);
            }
            
            _accountConnectionId = authenticationResult.Id;
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during authentication", new QuasaniaError(), ex);
        }
    }

    /// <summary>
    /// Each of these three wrappers sends one subscription over the private socket and rewraps any
    /// failure with its own message.
    /// </summary>
    private async Task SubscribeBalance()
    {
        try
        {
            await _privateWebSocketClient.SubscribeToBalances();
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during subscribing balance", new QuasaniaError(), ex);
        }
    }

    private async Task SubscribePositions()
    {
        try
        {
            await _privateWebSocketClient.SubscribeToPositions();
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during subscribing positions", new QuasaniaError(), ex);
        }
    }

    private async Task SubscribeOrders()
    {
        try
        {
            await _privateWebSocketClient.SubscribeToOrders();
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during subscribing orders", new QuasaniaError(), ex);
        }
    }


    /// <summary>
    /// Signed REST read of balances; any exception is rewrapped, and an error answer from the
    /// exchange is returned as is.
    /// </summary>
    public async Task<BaseApiResponse<BaseCollectionResponse<BalanceResponse>>> GetAccountWalletInformation()
    {
        try
        {
            var response = await _apiProcessor.SendPrivateRequest<BaseApiResponse<BaseCollectionResponse<BalanceResponse>>>(
                CryptocomGetEndopoints.AccountBalance,
                new BaseApiRequest<AccountRequest>());

            return response;
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during getting account wallet information", new QuasaniaError(), ex);
        }
    }

    public async Task<BaseApiResponse<BaseCollectionResponse<Position>>> GetCurrentPositions(BaseApiRequest<PositionRequest> request)
    {
        try
        {
            var response = await _apiProcessor.SendPrivateRequest<BaseApiResponse<BaseCollectionResponse<Position>>>(CryptocomGetEndopoints.CurrentPositions,
                request);

            return response;
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during getting current positions", new QuasaniaError(), ex);
        }
    }

    /// <summary>
    /// Keeps the processor's cached "OpenOrders" collection in step with one order. The cache is
    /// changed only when it holds a BaseCollectionResponse&lt;OpenOrder&gt; with a non-null Data
    /// list; otherwise the call does nothing.
    /// </summary>
    private async Task UpdateOpenOrders(OpenOrder openOrder, bool clearOldValuesForClosedOrders = false)
    {
        // Filled, cancelled, expired and rejected orders are skipped unless the caller asks for
        // closed orders to be written.
        if ((openOrder.Status == OrderStatus.Filled || openOrder.Status == OrderStatus.Cancelled || 
               openOrder.Status == OrderStatus.Expired || openOrder.Status == OrderStatus.Rejected) && clearOldValuesForClosedOrders == false)
        {
            return;
        }
        
        // A cancelled order with a trigger price is always skipped, even when closed orders are to
        // be written.
        if (openOrder.Status == OrderStatus.Cancelled && string.IsNullOrWhiteSpace(openOrder.TriggerPrice) == false)
        {
            return;
        }

        if (_apiProcessor.PrivateCache.TryGetValue("OpenOrders", out var data) && data is BaseCollectionResponse<OpenOrder> openOrdersCollectionResponse &&
            openOrdersCollectionResponse.Data != null)
        {
            var oldOrder = openOrdersCollectionResponse.Data.FirstOrDefault(x => x.OrderId == openOrder.OrderId);

            // Orders are matched by OrderId. A new id is appended, while a known one has six
            // fields overwritten in place and keeps its symbol and creation time.
            if (oldOrder == null)
            {
                openOrdersCollectionResponse.Data.Add(openOrder);
            }
            else
            {
                oldOrder.ClientOrderId = openOrder.ClientOrderId;
                oldOrder.Type = openOrder.Type;
                oldOrder.HistoricalAveragePrice = openOrder.HistoricalAveragePrice;
                oldOrder.QuantityTraded = openOrder.QuantityTraded;
                oldOrder.Status = openOrder.Status;
                oldOrder.UpdatedTimestamp = openOrder.UpdatedTimestamp;
            }
        }
    }

    /// <summary>
    /// New, pending, active and pending-replace all count as Submitted. Rejected maps to Cancelled,
    /// expired to PendingCancel, and any other status to PendingSubmit.
    /// </summary>
    private OrderState GetOrderState(OrderStatus binanceFuturesOrderStatus)
    {
        switch (binanceFuturesOrderStatus)
        {
            case OrderStatus.New: return OrderState.Submitted;
            case OrderStatus.Pending: return OrderState.Submitted;
            case OrderStatus.Active: return OrderState.Submitted;
            case OrderStatus.PendingReplace: return OrderState.Submitted;
            case OrderStatus.Filled: return OrderState.Filled;
            case OrderStatus.Cancelled: return OrderState.Cancelled;
            case OrderStatus.Rejected: return OrderState.Cancelled;
            case OrderStatus.Expired: return OrderState.PendingCancel;

            default: return OrderState.PendingSubmit;
        }
    }
    
    /// <summary>
    /// Only buy and sell are mapped; any other side throws.
    /// </summary>
    private OrderAction GetOrderAction(CryptocomOrderSide orderSide)
    {
        switch (orderSide)
        {
            case CryptocomOrderSide.Buy: return OrderAction.Buy;
            case CryptocomOrderSide.Sell: return OrderAction.Sell;
        }

        throw new Exception($"{CryptocomOrderSide.Buy} or {CryptocomOrderSide.Sell} expected. Got {orderSide}");
    }

    /// <summary>
    /// Signed REST read of open orders; each of these request wrappers rewraps exceptions the same
    /// way.
    /// </summary>
    public async Task<BaseApiResponse<BaseCollectionResponse<OpenOrder>>> GetOpenOrders(
        BaseApiRequest<OpenOrdersRequest> request)
    {
        try
        {
            var response = await _apiProcessor.SendPrivateRequest<BaseApiResponse<BaseCollectionResponse<OpenOrder>>>(
                CryptocomGetEndopoints.OpenOrders,
                request);

            return response;
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during getting open orders", new QuasaniaError(), ex);
        }
    }

    /// <summary>
    /// Same shape as GetOpenOrders but aimed at the advanced-orders endpoint.
    /// </summary>
    public async Task<BaseApiResponse<BaseCollectionResponse<OpenOrder>>> GetOpenOrdersAdvanced(
         BaseApiRequest<OpenOrdersRequest> request)
    {
        try
        {
            var response = await _apiProcessor.SendPrivateRequest<BaseApiResponse<BaseCollectionResponse<OpenOrder>>>(
                CryptocomGetEndopoints.OpenOrdersAdvanced,
                request);

            return response;
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during getting open orders", new QuasaniaError(), ex);
        }
    }

    /// <summary>
    /// Signed REST read of historical orders, under the same exception rewrapping.
    /// </summary>
    public async Task<BaseApiResponse<BaseCollectionResponse<HistoricalOrder>>> GetOrdersHistory(
         BaseApiRequest<OrdersHistoryRequest> request)
    {
        try
        {
            var response = await _apiProcessor.SendPrivateRequest<BaseApiResponse<BaseCollectionResponse<HistoricalOrder>>>(
                CryptocomGetEndopoints.OrdersHistory, request);

            return response;
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during getting orders history", new QuasaniaError(), ex);
        }
    }

    /// <summary>
    /// Turns the program's order into one exchange order, sends it over the private socket and
    /// waits briefly for confirmation. DetermineOrderType can throw before anything is stored or
    /// sent.
    /// </summary>
    private async Task SendSubmitOrderQuasania(Order order, ITradingOptions options = null)
    {
        string symbol = order.Instrument.Symbol;

        // An instrument type of "SPOT" in any letter case is spot, and every other type is sent as
        // derivatives.
        var marketType = order.Instrument.Type.ToUpper() == "SPOT" ? CryptocomMarketType.Spot : CryptocomMarketType.Derivatives;
        
        var orderType = DetermineOrderType(order, symbol);

        var orderSide = MapOrderSide(order.OrderAction);
        
        // 1. Order Type, Quantity, and Price
        var request = new BaseApiRequest<SubmitOrderRequest>()
        {
            Params = new SubmitOrderRequest
            {
                InstrumentName = symbol,
                Side = orderSide,
                Type = orderType,
                Quantity = order.Quantity,
                Price = orderType == CryptocomOrderType.LIMIT || orderType == CryptocomOrderType.STOP_LIMIT ||
                        orderType == CryptocomOrderType.TAKE_PROFIT_LIMIT
                    ? order.LimitPrice.ToString(System.Globalization.CultureInfo.InvariantCulture)
                    : string.Empty,
                TimeInForce = marketType == CryptocomMarketType.PerpetualFutures
                    ? MapTimeInForce(order.TimeInForce, order.PostOnly)
                    : CryptocomTimeInForce.GoodTillCancel
            }
        };

        // 4. Trigger Price (only if needed for StopMarket, StopLimit, or TakeProfit)
        if (orderType == CryptocomOrderType.STOP_LOSS || orderType == CryptocomOrderType.TAKE_PROFIT ||
            orderType == CryptocomOrderType.STOP_LIMIT || orderType == CryptocomOrderType.TAKE_PROFIT_LIMIT)
        {
            // The trigger price is cut, not rounded, to the instrument's tick decimal places, so a
            // stop at 105.129 with two places is sent as "105.12".
            request.Params.TriggerPrice = TruncateDecimalPlaces(order.StopPrice, order.Instrument.GetTickMinSizeDecimalPlaces()).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        // 8. Client OrderId
        request.Params.OrderId = order.Guid;

        // The tag becomes the client order id only when it is a non-empty string. A boolean tag,
        // as IsAdvancedOrder reads it, gives null here and is skipped.
        if (string.IsNullOrEmpty(order.Tag as string) == false)
        {
            request.Params.ClientOid = order.Tag as string;
        }

        // Exec Inst
        if (order.ReduceOnly == true)
        {
            request.Params.ExecInst = CryptocomExecInst.REDUCE_ONLY;
        }

        // The order is kept under its client order id before it is sent, so the order updates of
        // the user channel find it.
        _orderCollection[order.Guid] = order;

        // Submit Order
        var response = await _privateWebSocketClient.CreateOrder(request);

        response.SetChannel("Submitted");

        // A non-zero code throws. By then the order is already stored in _orderCollection.
        if (response.Code.HasValue && response.Code != 0)
        {
            throw new QuasaniaException($"Sending order is failed. response.Code = {response.Code}, response.Message = {response.Message}", new QuasaniaError());
        }

        // Listeners are told of the order before the exchange confirms its state; the cached open
        // order below is recorded as New.
        OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
        
        // This call is not awaited. The cached entry takes its OrderId from the request id and its
        // client id from the order's Guid.
        UpdateOpenOrders(new OpenOrder
        {
            OrderId = request.Id.ToString(),
            Symbol = request.Params.InstrumentName,
            ClientOrderId = request.Params.OrderId,
            Type = orderType.ToString(),
            HistoricalAveragePrice = "0.0",
            QuantityTraded = "0.0",
            Status = OrderStatus.New,
            Time = DateTime.UtcNow.ConvertToUnixTime().ToString(),
            UpdatedTimestamp = DateTime.UtcNow.ConvertToUnixTime().ToString(),
        });
        
        _privateSupportedWebSocketMessages.AssignIncomeMessageAssignment(response);
        
        var assignment = _privateSupportedWebSocketMessages.GetAssignment(response.Channel, true);
        
        // Waits up to 50 checks of 10 ms, about half a second, for order updates to set the state
        // to Submitted. The method returns either way and raises no timeout.
        var attempts = 0;
        do
        {
            if (order.OrderState == OrderState.Submitted)
            {
                break;
            }

            assignment = _privateSupportedWebSocketMessages.GetAssignment(response.Channel);
            await Task.Delay(10);
            attempts++;
        } while (attempts != 50);
    }
    
    // Helper to specify orderType based on StopPrice and the last price
    private CryptocomOrderType DetermineOrderType(Order order, string instrumentName)
    {
        var orderType = order.OrderType;
        var stopPrice = order.StopPrice;
        var lastPrice = GetLastPrice(order.Instrument);
        var side = MapOrderSide(order.OrderAction);

        switch (orderType)
        {
            case OrderType.Limit:
                return CryptocomOrderType.LIMIT;

            case OrderType.Market:
                return CryptocomOrderType.MARKET;

            case OrderType.StopMarket:
                if (stopPrice > lastPrice)
                {
                    if (side == CryptocomOrderSide.Buy)
                        return CryptocomOrderType.STOP_LOSS; // BUY with stopPrice > lastPrice
                    else
                        return CryptocomOrderType.TAKE_PROFIT; // SELL with stopPrice > lastPrice
                }
                else if (stopPrice < lastPrice)
                {
                    if (side == CryptocomOrderSide.Buy)
                        return CryptocomOrderType.TAKE_PROFIT; // BUY with stopPrice < lastPrice
                    else
                        return CryptocomOrderType.STOP_LOSS; // SELL with stopPrice < lastPrice
                }
                else
                {
                    // A stop exactly at the last price fits neither case and throws, as does the
                    // stop-limit branch below.
                    throw new Exception("Invalid input parameters");
                }

            case OrderType.StopLimit:
                // Stop-limit orders follow the same naming as stop-market ones. With the last
                // price at 100, a buy stop at 105 becomes STOP_LIMIT and a sell stop at 105
                // becomes TAKE_PROFIT_LIMIT. A buy stop at 95 becomes TAKE_PROFIT_LIMIT and a sell
                // stop at 95 becomes STOP_LIMIT.
                if (stopPrice > lastPrice)
                {
                    if (side == CryptocomOrderSide.Buy)
                        return CryptocomOrderType.STOP_LIMIT; // BUY with stopPrice > lastPrice
                    else
                        return CryptocomOrderType.TAKE_PROFIT_LIMIT; // SELL with stopPrice > lastPrice
                }
                else if (stopPrice < lastPrice)
                {
                    if (side == CryptocomOrderSide.Buy)
                        return CryptocomOrderType.TAKE_PROFIT_LIMIT; // BUY with stopPrice < lastPrice
                    else
                        return CryptocomOrderType.STOP_LIMIT; // SELL with stopPrice < lastPrice
                }
                else
                {
                    throw new Exception("Invalid input parameters");
                }

            // Order types other than limit, market, stop-market and stop-limit are rejected.
            default:
                throw new QuasaniaException(
                    $"Order type {EnumHelper.Description(orderType)} is not supported",
                                   new QuasaniaError());
        }
    }

    /// <summary>
    /// Post-only orders always get GoodTillCancel whatever their time in force. Otherwise only GTC,
    /// FOK and IOC map, and every other value throws.
    /// </summary>
    private CryptocomTimeInForce MapTimeInForce(TimeInForce timeInForce, bool postOnly)
    {
        if (postOnly) return CryptocomTimeInForce.GoodTillCancel;

        switch (timeInForce)
        {
            case TimeInForce.GTC: return CryptocomTimeInForce.GoodTillCancel;
            case TimeInForce.FOK: return CryptocomTimeInForce.FillOrKill;
            case TimeInForce.IOC: return CryptocomTimeInForce.ImmediateOrCancel;
        }

        throw new ArgumentOutOfRangeException($"Cryptocom client => {timeInForce} is not supported. Only [{TimeInForce.GTC}] and [{TimeInForce.FOK}]");
    }

    /// <summary>
    /// Stop-market and stop-limit are the only stop orders here.
    /// </summary>
    private bool OrderIsStopOrder(Order order)
    {
        return order.OrderType == OrderType.StopMarket || order.OrderType == OrderType.StopLimit;
    }

    /// <summary>
    /// Opening and closing variants share an exchange side: SellShort is sent as Sell and
    /// BuyToCover as Buy. Any other action throws.
    /// </summary>
    private CryptocomOrderSide MapOrderSide(OrderAction orderAction)
    {
        switch (orderAction)
        {
            case OrderAction.Buy: return CryptocomOrderSide.Buy;
            case OrderAction.Sell: return CryptocomOrderSide.Sell;
            case OrderAction.SellShort: return CryptocomOrderSide.Sell;
            case OrderAction.BuyToCover: return CryptocomOrderSide.Buy;
        }

        throw new ArgumentOutOfRangeException($"{EnumHelper.Description(orderAction)} is not supported");
    }

    /// <summary>
    /// The settings an instrument is created with: its own listing (tick and lot sizes).
    /// </summary>
    private object GetSettings(CryptocomInstrumentResponseItem instrument)
    {
        return instrument;
    }

    /// <summary>
    /// Cuts a value to the given number of decimal places, e.g. 1.2399 to 2 places is 1.23.
    /// </summary>
    private static double TruncateDecimalPlaces(double value, int decimalPlaces)
    {
        // The value is scaled, cut toward zero and scaled back, so a negative value such as
        // -1.2399 to 2 places is -1.23.
        var factor = Math.Pow(10, decimalPlaces);
        return Math.Truncate(value * factor) / factor;
    }

    /// <summary>
    /// The tickers of one market as GetTickers reads them (under the same keys).
    /// </summary>
    private Task<GetResponse<TickersResponse>> GetTickersAsync(IRequest request, CryptocomMarketType marketType)
    {
        // The same keys and factory as GetTickers are used here.
        return _apiProcessor.GetData(marketType == CryptocomMarketType.Spot ? "TICKERS" : "FUTURES_TICKERS",
            () => GetTickers(request, marketType));
    }

    /// <summary>
    /// A position is followed when it names its instrument.
    /// </summary>
    private static bool IsTrackedPosition(Position position)
    {
        return !string.IsNullOrEmpty(position.InstrumentName);
    }

    /// <summary>
    /// An order's Tag tells whether it is an advanced order (HandleOrderState sets it).
    /// </summary>
    private static bool IsAdvancedOrder(Order order)
    {
        // Only a boxed true marks an advanced order; a string tag, false or null all give false.
        return order.Tag is true;
    }
}
