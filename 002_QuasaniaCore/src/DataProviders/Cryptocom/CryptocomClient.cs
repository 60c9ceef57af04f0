using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.WebSockets;
using Quasania.Core.DataProviders.Cryptocom.Enums;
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
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.Cryptocom;

public partial class CryptocomClient : CommonClient
{
    private DisposableCryptocomWebSocketClient _privateWebSocketClient;
    
    private const string PrivateConnectionMethod = "public/auth";

    private readonly UserDataWebSocketMessages _privateSupportedWebSocketMessages;

    private readonly ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest> _depthCallbackToRequest =
        new();
    
    private readonly List<string> _activeSpotDepthSubscriptions = new List<string>();
    private readonly List<string> _activeFuturesDepthSubscriptions = new List<string>();

    private readonly ConcurrentDictionary<string, OrderBook> _futuresPerpOrderBooks = new ConcurrentDictionary<string, OrderBook>();

    private Guid _accountConnectionId;
    private const string PrivateConnectionApiKey = "ASKO";

    public CryptocomClient(ClientConfiguration configuration = null)
    {
        _requestClient = new RequestClient();

        // One message set serves both book data and account streams on the private socket.
        _privateSupportedWebSocketMessages = new UserDataWebSocketMessages
        {
            BookSnapshotMessageHandler = BookSnapshotMessageHandler,
            BookUpdateMessageHandler = BookUpdateMessageHandler,
            BalanceMessageHandler =
                BalanceUpdateMessageHandler,
            OrdersMessageHandler = OrderUpdateMessageHandler,
            PositionsMessageHandler =
                PositionUpdateMessageHandler,
            ConnectionStatusHandler =
                ConnectionStatusMessageHandler
        };

        // Without a configuration, Configure must be called before any request is sent.
        if (configuration != null) Configure(configuration);
    }

    public override void Configure(ClientConfiguration configuration)
    {
        _apiKey = configuration.ApiKey;
        _secretKey = configuration.SecretKey;
        ConnectionId = configuration.ConnectionId;

        // Each call builds a new processor with a fresh cache, so reconfiguring drops anything
        // cached before.
        _apiProcessor = new ApiProcessor(configuration.ApiKey, configuration.SecretKey, new APICacheManager());
        _apiProcessor.SetCacheTime(configuration.CacheTime);
        // The processor sends through the request client created in the constructor.
        _apiProcessor.RequestClient = _requestClient;
    }

    public override async Task<bool> Connect(IRequest request)
    {
        var settings = new WebSocket2Settings("wss://stream.crypto.com/exchange/v1/user", 3000);

        _privateWebSocketClient = new DisposableCryptocomWebSocketClient(settings, false);

        _privateWebSocketClient.MessageReceived = async message =>
        {
            await _privateWebSocketClient.HandleMessageAsync(message);
        };

        // A lost connection starts the socket again with the same settings and handlers.
        _privateWebSocketClient.ConnectionLost = status =>
        {
            _privateWebSocketClient.Start();
        };

        await _privateWebSocketClient.Start();

        return true;
    }

    private object CreateInstruments(object data)
    {
        return 0.0;
    }

    public override async Task<IResponse> GetInstruments(IRequest request)
    {
        var Data = await _apiProcessor.GetData("INSTRUMENTS", async () => await _apiProcessor.SendPublicRequest<GetResponse<Models.Response.CryptocomInstruments>>(CryptocomGetEndopoints.Instrument, new CryptocomInstrumentRequest()));

        var instruments = Data?.Result?.Instruments.Select(
            x => CreateInstrument(x, _apiProcessor.PublicCache.Instruments, CryptocomMarketType.Spot)).ToList();

        // Futures are requested with the Futures type but tagged PerpetualFutures below. Their
        // response is cached for 60 minutes.
        var futures = await _apiProcessor.SendPublicRequest<GetResponse<Models.Response.CryptocomInstruments>>(CryptocomGetEndopoints.Instrument, new CryptocomInstrumentRequest() { Type = nameof(CryptocomMarketType.Futures) }, expirationTime: TimeSpan.FromMinutes(60));

        if (futures?.Result?.Instruments?.Any() == true)
        {
            var cryptocomFutureInstruments = futures.Result.Instruments?.Select(x => CreateInstrument(x, _apiProcessor.PublicCache.Instruments, CryptocomMarketType.PerpetualFutures)).ToList();

            if (cryptocomFutureInstruments?.Any() == true)
            {
                // When the spot list is null or empty, a fresh list is created so the futures can
                // still be returned.
                if (instruments?.Any() != true)
                {
                    instruments = [];
                }

                instruments.AddRange(cryptocomFutureInstruments);
            }
        }
        
        return new CryptocomResponse<List<CryptocomInstrument>>(instruments);
    }

    private CryptocomInstrument CreateInstrument(CryptocomInstrumentResponseItem instrument, object instrumentsCache, CryptocomMarketType type)
    {
        double tickSize = 0.0;
        // Prices are parsed with the invariant culture, so "0.01" reads the same under any locale.
        // Empty or unparsable sizes stay 0.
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

    public override async Task<IResponse> GetTickers(IRequest request)
    {
        var response = await _apiProcessor.GetData("TICKERS", () => GetTickers(request, CryptocomMarketType.Spot));

        var response2 = await _apiProcessor.GetData("FUTURES_TICKERS",
            () => GetTickers(request, CryptocomMarketType.Futures));

        if (response2?.Result?.Tickers != null && response2.Result.Tickers.Any())
        {
            // Futures tickers are appended into the spot result's list, so the returned object
            // carries both markets.
            response.Result.Tickers.AddRange(response2.Result.Tickers);
        }

        return response;
    }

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
            // Each ticker is tagged with the market it was requested for, because both markets end
            // up in one list.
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

    public override async Task<IResponse> GetHistoricalData(IRequest request)
    {
        var symbolRequest = request as HistoryDataRequest;
        var timeRange = request as TimeRangeDataRequest;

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

        // Candles with a zero low are dropped before they are returned.
        return new CryptocomResponse<List<CryptocomCandle>>(response?.Result?.Candles?.Where(x => x.Low != 0.0).ToList(), 200, "");
    }

    public override async void SubscribeToDepth(
        IRequest request,
        Action<string, OrderBookResult, int?> depthCallback)
    {
    }

    public override void UnSubscribeFromDepth(
        IRequest request,
        Action<string, OrderBookResult, int?> depthCallback)
    {
        if (!(request is DepthDataRequest depthDataRequest))
            return;

        ConcurrentDictionary<string, Guid> subscriptions;
        ConcurrentDictionary<string, List<Action<string, OrderBookResult, int?>>> callbacks;
        ConcurrentDictionary<string, OrderBook> orderBooks;

        // Futures and every other market keep separate subscription, callback and book maps, so a
        // symbol may be tracked in both.
        if (depthDataRequest.MarketType == CryptocomMarketType.Futures)
        {
            subscriptions = _depthFuturesSubscriptions;
            callbacks = _depthFuturesCallbacks;
            orderBooks = ams;
        }
        else
        {
            subscriptions = _depthSpotSubscriptions;
            callbacks = _depthSpotCallbacks;
            orderBooks = amt;
        }

        if (callbacks.ContainsKey(depthDataRequest.Symbol) && callbacks.TryGetValue(depthDataRequest.Symbol, out var symbolCallbacks))
        {
            _depthCallbackToRequest.TryRemove(depthCallback, out _);

            // Other listeners still use this symbol, so only this callback is removed and the
            // stream stays open.
            if (symbolCallbacks.Count > 1)
            {
                symbolCallbacks.Remove(depthCallback);
                return;
            }

            // The last listener is gone, so the stream for this symbol is closed and its book
            // discarded.
            if (subscriptions.ContainsKey(depthDataRequest.Symbol))
            {
                subscriptions.TryRemove(depthDataRequest.Symbol, out var subscriptionId);
                _privateWebSocketClient.CloseWebSocketInstance(subscriptionId, false);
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

    public override async Task<bool> InitAccount()
    {
        try
        {
            // Account setup runs only on an open socket. Otherwise the current AccountReady value
            // is returned unchanged.
            if (_privateWebSocketClient.Client is { State : System.Net.WebSockets.WebSocketState.Open })
            {
                await TryAuthenticateAsync();

                // An empty id means authentication did not confirm in time, so no account streams
                // are subscribed.
                if (_accountConnectionId == Guid.Empty)
                {
                    return false;
                }
                
                // The handlers need the account connection id before any balance, position or
                // order message can arrive.
                _privateSupportedWebSocketMessages.AccountConnectionId = _accountConnectionId;
                SubscribeBalance();
                SubscribePositions();
                SubscribeOrders();

                AccountReady = true;
            }
            return AccountReady;
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during InitAccount", new QuasaniaError(), ex);
        }
    }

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
            
            // The authentication result is polled every 10 ms for at most about 100 checks,
            // roughly one second. On timeout the method returns without setting the connection id.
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

    private async Task UpdateOpenOrders(OpenOrder openOrder, bool clearOldValuesForClosedOrders = false)
    {
        // Orders that have reached a final state are ignored unless the caller asks for closed
        // orders to be written too. This keeps finished orders from being re-added to the
        // open-orders cache.
        if ((openOrder.Status == OrderStatus.Filled || openOrder.Status == OrderStatus.Cancelled || 
               openOrder.Status == OrderStatus.Expired || openOrder.Status == OrderStatus.Rejected) && clearOldValuesForClosedOrders == false)
        {
            return;
        }
        
        // A cancelled order that carries a trigger price is never written, even when closed orders
        // are allowed.
        if (openOrder.Status == OrderStatus.Cancelled && string.IsNullOrWhiteSpace(openOrder.TriggerPrice) == false)
        {
            return;
        }

        // The cache is touched only when it already holds an open-orders collection with data.
        // Otherwise the update is dropped.
        if (_apiProcessor.PrivateCache.TryGetValue("OpenOrders", out var data) && data is BaseCollectionResponse<OpenOrder> openOrdersCollectionResponse &&
            openOrdersCollectionResponse.Data != null)
        {
            var oldOrder = openOrdersCollectionResponse.Data.FirstOrDefault(x => x.OrderId == openOrder.OrderId);

            if (oldOrder == null)
            {
                openOrdersCollectionResponse.Data.Add(openOrder);
            }
            else
            {
                // Only these fields are refreshed on an existing entry; symbol, time and the other
                // fields keep their first values.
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
    /// Expired maps to PendingCancel and Rejected maps to Cancelled. Any status not listed falls
    /// back to PendingSubmit.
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
    
    private OrderAction GetOrderAction(CryptocomOrderSide orderSide)
    {
        switch (orderSide)
        {
            case CryptocomOrderSide.Buy: return OrderAction.Buy;
            case CryptocomOrderSide.Sell: return OrderAction.Sell;
        }

        // Only Buy and Sell are valid sides; any other value throws.
        throw new Exception($"{CryptocomOrderSide.Buy} or {CryptocomOrderSide.Sell} expected. Got {orderSide}");
    }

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

    public override async Task SubmitOrder(IRequest request)
    {
        try
        {
            var simulatedOrder = request as Order;

            if (simulatedOrder == null)
                throw new QuasaniaException("request builder is not equal to Order type", new QuasaniaError());

            await SendSubmitOrderQuasania(simulatedOrder);
        }
        catch (QuasaniaException tex)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during submitting order", new QuasaniaError(), ex );
        }
    }

    private async Task SendSubmitOrderQuasania(Order order, ITradingOptions options = null)
    {
        string symbol = order.Instrument.Symbol;

        var marketType = ((CryptocomInstrument)order.Instrument).Type;
        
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
                Price = orderType == CryptocomOrderType.LIMIT || orderType == CryptocomOrderType.STOP_LIMIT
                    ? order.Price
                    : string.Empty,
                TimeInForce = marketType == CryptocomMarketType.PerpetualFutures
                    ? MapTimeInForce(order.TimeInForce, order.PostOnly)
                    : CryptocomTimeInForce.GoodTillCancel
            },
            Id = order.OrderId
        };

        // 4. Trigger Price (only if needed for StopMarket, StopLimit, or TakeProfit)
        if (orderType == CryptocomOrderType.STOP_LOSS || orderType == CryptocomOrderType.TAKE_PROFIT ||
            orderType == CryptocomOrderType.STOP_LIMIT || orderType == CryptocomOrderType.TAKE_PROFIT_LIMIT)
        {
            // The trigger price is cut to as many decimal places as the instrument's tick size
            // allows before it becomes a string. Only the four trigger-based exchange types get a
            // trigger price; LIMIT and MARKET never send one.
            request.Params.TriggerPrice = TruncateDecimalPlaces(order.StopPrice, order.Instrument.GetTickMinSizeDecimalPlaces()).ToString();
        }

        // 8. Client OrderId
        request.Params.OrderId = order.OrderId;

        if (string.IsNullOrEmpty(options?.Tag) == false)
        {
            request.Params.ClientOid = options?.Tag;
        }

        // Exec Inst
        if (order.ReduceOnly == true)
        {
            request.Params.ExecInst = CryptocomExecInst.REDUCE_ONLY;
        }

        // Submit Order
        var response = await _privateWebSocketClient.CreateOrder(request);

        response.SetChannel("Submitted");

        // A missing code counts as success. Any non-zero code throws before the order enters the
        // local open-orders cache.
        if (response.Code.HasValue && response.Code != 0)
        {
            throw new QuasaniaException($"Sending order is failed. response.Code = {response.Code}, response.Message = {response.Message}", new QuasaniaError());
        }
        
        // The local entry starts as New with zero fill and average price. It is keyed by the
        // request id, so later stream updates can match it.
        UpdateOpenOrders(new OpenOrder
        {
            OrderId = request.Id.ToString(),
            Symbol = request.Params.InstrumentName,
            ClientOrderId = request.Params.OrderId,
            Type = orderType.ToString(),
            HistoricalAveragePrice = "0.0",
            QuantityTraded = "0.0",
            Status = OrderStatus.New,
            Time = TimeUtils.Now.ToUnix().ToString(),
            UpdatedTimestamp = TimeUtils.Now.ToUnix().ToString(),
        });
        
        _privateSupportedWebSocketMessages.AssignIncomeMessageAssignment(response);
        
        var assignment = _privateSupportedWebSocketMessages.GetAssignment(response.Channel, true);
        
        // This waits up to 50 checks of 10 ms, about half a second, for the order to be marked
        // submitted. A timeout ends the wait without an error.
        var attempts = 0;
        do
        {
            if (order.IsSubmitted)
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
        // The last price is read once per call, so the order type reflects the price at the moment
        // of submission.
        var lastPrice = GetLastPrice(order.Instrument);
        var side = MapOrderSide(order.OrderAction);

        switch (orderType)
        {
            case OrderType.Limit:
                return CryptocomOrderType.LIMIT;

            case OrderType.Market:
                return CryptocomOrderType.MARKET;

            case OrderType.StopMarket:
                // The exchange type depends on where the stop sits against the last price, not
                // only on the side. With the last price at 100, a buy stop at 105 becomes
                // STOP_LOSS and a sell stop at 105 becomes TAKE_PROFIT. A buy stop at 95 becomes
                // TAKE_PROFIT and a sell stop at 95 becomes STOP_LOSS.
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
                    // A stop exactly at the last price fits neither branch, so the order is
                    // refused.
                    throw new Exception("Invalid input parameters");
                }

            case OrderType.StopLimit:
                // Stop-limit orders follow the opposite naming to stop-market ones. With the last
                // price at 100, a buy stop at 105 becomes TAKE_PROFIT_LIMIT and a sell stop at 105
                // becomes STOP_LIMIT. A buy stop at 95 becomes STOP_LIMIT and a sell stop at 95
                // becomes TAKE_PROFIT_LIMIT.
                if (stopPrice > lastPrice)
                {
                    if (side == CryptocomOrderSide.Buy)
                        return CryptocomOrderType.TAKE_PROFIT_LIMIT; // BUY with stopPrice > lastPrice
                    else
                        return CryptocomOrderType.STOP_LIMIT; // SELL with stopPrice > lastPrice
                }
                else if (stopPrice < lastPrice)
                {
                    if (side == CryptocomOrderSide.Buy)
                        return CryptocomOrderType.STOP_LIMIT; // BUY with stopPrice < lastPrice
                    else
                        return CryptocomOrderType.TAKE_PROFIT_LIMIT; // SELL with stopPrice < lastPrice
                }
                else
                {
                    // A stop equal to the last price is refused here as well.
                    throw new Exception("Invalid input parameters");
                }

            default:
                throw new QuasaniaException(
                    $"Order type {EnumHelper.Description(orderType)} is not supported",
                                   new QuasaniaError());
        }
    }

    private CryptocomTimeInForce MapTimeInForce(TimeInForce timeInForce, bool postOnly)
    {
        // Post-only wins over the requested time in force and always maps to GoodTillCancel.
        if (postOnly) return CryptocomTimeInForce.GoodTillCancel;

        switch (timeInForce)
        {
            case TimeInForce.GTC: return CryptocomTimeInForce.GoodTillCancel;
            case TimeInForce.FOK: return CryptocomTimeInForce.FillOrKill;
            case TimeInForce.IOC: return CryptocomTimeInForce.ImmediateOrCancel;
        }

        // Any time in force other than GTC, FOK or IOC throws.
        throw new ArgumentOutOfRangeException($"Cryptocom client => {timeInForce} is not supported. Only [{TimeInForce.GTC}] and [{TimeInForce.FOK}]");
    }

    public override async Task CancelOrder(IRequest request)
    {
        try
        {
            // Only orders that are Submitted, PendingSubmit or Unknown are sent for cancellation.
            // Anything else, including non-Order requests, is silently skipped.
            if ((request is Order orderRequest) == false || 
                (orderRequest.OrderState != OrderState.Submitted &&
                orderRequest.OrderState != OrderState.PendingSubmit &&
                orderRequest.OrderState != OrderState.Unknown))
            {
                return;
            }

            // Cancelling an order
            var response = await _privateWebSocketClient.CancelOrder(new BaseApiRequest<CancelOrderRequest>()
            {
                Params = new CancelOrderRequest()
                {
                    OrderId = orderRequest.ExchangeOrderId,
                },
                Id = orderRequest.OrderId
            });
            
            response.SetChannel("Cancelling");
            
            _privateSupportedWebSocketMessages.AssignIncomeMessageAssignment(response);
            
            var assignment = _privateSupportedWebSocketMessages.GetAssignment(response.Channel, true);
        
            // This waits up to 50 checks of 10 ms for the order to be marked cancelled. It returns
            // quietly if that never happens.
            for(int attempts = 0; attempts < 50; attempts++)
            {
                if (orderRequest.IsCancelled)
                {
                    break;
                }

                assignment = _privateSupportedWebSocketMessages.GetAssignment(response.Channel);
                await Task.Delay(10);
            }
        }
        catch (Exception ex)
        {
            throw new QuasaniaException("Error during cancelling orders", new QuasaniaError(), ex);
        }
    }

    private bool OrderIsStopOrder(Order order)
    {
        return order.OrderType == OrderType.StopMarket || order.OrderType == OrderType.StopLimit;
    }

    private CryptocomOrderSide MapOrderSide(OrderAction orderAction)
    {
        // Short and cover actions collapse onto the plain exchange sides: SellShort sends Sell and
        // BuyToCover sends Buy.
        switch (orderAction)
        {
            case OrderAction.Buy: return CryptocomOrderSide.Buy;
            case OrderAction.Sell: return CryptocomOrderSide.Sell;
            case OrderAction.SellShort: return CryptocomOrderSide.Sell;
            case OrderAction.BuyToCover: return CryptocomOrderSide.Buy;
        }

        throw new ArgumentOutOfRangeException($"{EnumHelper.Description(orderAction)} is not supported");
    }
}
