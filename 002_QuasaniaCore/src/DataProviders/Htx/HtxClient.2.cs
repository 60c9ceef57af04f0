using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Request.Custom;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Htx.QuasaniaExtentions;
using Quasania.Core.DataProviders.Htx.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Core.Services;
using Quasania.Core.ViewModels.Elements.Terminal.Orders;
using Quasania.Core.ViewModels.Windows.Layouts.Terminals;
using Quasania.Core.Views.Controls.Layouts;
using Quasania.Core.Views.Controls.Layouts.DashboardPanels;
using Quasania.Model.Model;
using TimeZoneConverter;

namespace Quasania.Core.DataProviders.Htx
{
    public partial class HtxClient : CommonClient
    {
        /// <summary>
        /// Maps a chart period and unit to an exchange kline interval. Any pair not listed here
        /// falls back to KlineInterval.Min1.
        /// </summary>
        private KlineInterval ConvertTimeFrame(int period, string timeType)
        {
            switch ((period, timeType))
            {
                case (1, PeriodTypes.Second):
                    return KlineInterval.Min1;
                case (12, PeriodTypes.Second):
                    return KlineInterval.Min5;
                case (61, PeriodTypes.Second):
                    return KlineInterval.Hour4;
                case (63, PeriodTypes.Second):
                    return KlineInterval.W1;
                case (1, PeriodTypes.Minute):
                    return KlineInterval.Min5;
                case (14, PeriodTypes.Minute):
                    return KlineInterval.Hour1;
                case (1, PeriodTypes.Hour):
                    return KlineInterval.Hour1;
                case (1, PeriodTypes.Day):
                    return KlineInterval.Day1;
                case (1, PeriodTypes.Week):
                    return KlineInterval.W1;
                default:
                    return KlineInterval.Min1;
            }
        }

        /// <summary>
        /// Turns each trade tick into a one-trade candle: open, high, low and close all equal the
        /// trade price. Spot volume comes from Amount and other types from Quantity.
        /// </summary>
        private void ProcessTickWebsocket(HtxTradeUpdate ws, List<Action<string, IEnumerable<ICandle>>> subscribers,
            string channelKey, Instrument instrument)
        {
            var candles = new List<Candle>();
            foreach (var tick in ws.Tick.Data)
            {
                var time = tick.Time.ToLocalTime();
                candles.Add(
                    new Candle(time, tick.Price, tick.Price, tick.Price, tick.Price,
                        instrument.Type == Constants.Spot ? tick.Amount : tick.Quantity, isTradeBar: true,
                        isRealtime: false));

                // The last-price cache is overwritten on every tick, so after the loop it holds
                // the price of the final tick in the batch.
                if (instrument.Type.ToUpper() == Constants.Future)
                {
                    _futureLastPrices.AddOrUpdate(instrument.Symbol, (double)tick.Price,
                        (key, price) => (double)tick.Price);
                }
                else
                {
                    _spotLastPrices.AddOrUpdate(instrument.Symbol, (double)tick.Price,
                        (key, price) => (double)tick.Price);
                }
            }

            // Every subscriber gets the same candle list. InvokeAsync only queues each callback on
            // the UI thread and does not wait, so the lock covers enumerating the subscriber list,
            // not running the callbacks.
            lock (semaphoreSlim)
            {
                foreach (var itemSubscribed in subscribers)
                {
                    Application.Current.Dispatcher.InvokeAsync(() => itemSubscribed(instrument.Symbol, candles));
                }
            }
        }

        /// <summary>
        /// Opens a socket and waits for it to connect. In private mode the client is stored in cci
        /// and the private channels are subscribed. In public mode it is registered under a new
        /// Guid in subscribedMarketMarkets. The Guid is returned in both modes, but only the public
        /// path stores it.
        /// </summary>
        private async Task<Guid> CreateWebSocket()
        {
            var timestamp = DateTime.UtcNow;
            var channelKey = Guid.NewGuid();
            var webSocketUrl = !IsPrivate ? _publicWebSocketConnectionUrl : _privateWebSocketConnectionUrl;
            var webSocket = new DisposableHtxWebSocketClient(webSocketUrl,
                new MarketClient(_logger, _publicWebSocketConnectionUrl, _apiUrl, _privateWebSocketConnectionUrl,
                    IsTestMode), _apiKey, _secretKey, IsPrivate, _requestClient.QuasaniaOptions);

            webSocket.Connect();

            // Polls every 100 ms with no timeout, so this await finishes only once the connection
            // check reports true.
            while (webSocket.CheckConnectionService() == false)
            {
                await Task.Delay(100);
            }

            if (IsPrivate)
            {
                cci = webSocket;

                if (IsPrivate)
                {
                    await SubscribePrivateWebSocket();
                }
            }
            else
            {
                subscribedMarketMarkets.Add(channelKey, new SubscribedMarket());
                subscribedMarketMarkets[channelKey].HtxWebSocketClient = webSocket;
            }

            return channelKey;
        }

        /// <summary>
        /// Attaches the private-event handlers and then subscribes to the account, order,
        /// trade-clearing and position channels on cci. cci must be set before this is called.
        /// </summary>
        private async Task SubscribePrivateWebSocket()
        {
            var webSocket = cci;
            webSocket.OrdersUpdated += OnOrderUpdated;
            webSocket.TradesUpdated += OnTradeUpdated;
            webSocket.AccountsUpdated += details => { _logger.Log($"[Update]Account: {details.Data.First().Balance}"); };
            webSocket.PositionsUpdated += OnPositionUpdated;

            await webSocket.Subscribe(new HtxSockSubscribePrvMessage("accounts.update#1"));

            await webSocket.Subscribe(new HtxSockSubscribePrvMessage("orders#*"));

            await webSocket.Subscribe(new HtxSockSubscribePrvMessage("trade.clearing#*"));

            await webSocket.Subscribe(new HtxSockSubscribePrvMessage("positions.update#1"));
        }
        
        /// <summary>
        /// Called only when spot margin is enabled (ccj). It adds the cross-loan channel on top of
        /// the private channels.
        /// </summary>
        private async Task SubscribePrivateSpotMarginWebSocket()
        {
            var webSocket = cci;
            webSocket.SpotMarginLoans += OnSpotMarginLoan;

            await webSocket.Subscribe(new HtxSockSubscribePrvMessage("cross.loan#*"));
        }

        /// <summary>
        /// Connected is null while reconnecting. The connection flags are set to true at the end
        /// even when cci is null and no reconnect was attempted.
        /// </summary>
        private async Task ReconnectHTX()
        {
            Connected = null;
            if (cci != null)
            {
                cci.Reconnect();
                while (cci.CheckConnectionService() == false)
                {
                    await Task.Delay(100);
                }

                // A reconnected socket needs its private channels subscribed again, and the
                // spot-margin channel is added only when ccj is set.
                await SubscribePrivateWebSocket();
                if (ccj)
                    await SubscribePrivateSpotMarginWebSocket();
            }

            Connected = true;
            MarketDataConnected = true;
            IsConnectionMarketDataInitialized = true;
        }

        /// <summary>
        /// Maps a numeric futures order status to OrderState. Codes not listed, including 8 and 9,
        /// become Unknown.
        /// </summary>
        private OrderState GetOrderState(HtxFutureOrder order)
        {
            switch (order.Status)
            {
                case 1:
                case 2:
                case 3:
                case 11:
                    return OrderState.PendingNew;
                case 4:
                    return OrderState.PartiallyFilled;
                case 6:
                    return OrderState.Filled;
                case 5:
                case 7:
                    return OrderState.Cancelled;
                case 10:
                    return OrderState.Rejected;
                default:
                    return OrderState.Unknown;
            }
        }

        /// <summary>
        /// Stop orders use a smaller status set than regular futures orders. Codes 3, 10 and 11 are
        /// not mapped here and become Unknown.
        /// </summary>
        private OrderState GetOrderState(HtxFutureStopOrder order)
        {
            switch (order.Status)
            {
                case 1:
                case 2:
                    return OrderState.PendingNew;
                case 4:
                    return OrderState.PartiallyFilled;
                case 6:
                    return OrderState.Filled;
                case 5:
                case 7:
                    return OrderState.Cancelled;
                default:
                    return OrderState.Unknown;
            }
        }

        /// <summary>
        /// Builds an id from the first 8 bytes of a new Guid read as an Int64, made non-negative
        /// with Math.Abs. Math.Abs throws OverflowException if those bytes read as long.MinValue.
        /// The instrument argument is ignored.
        /// </summary>
        public override string GetOrderId(Instrument instrument = null)
        {
            return Math.Abs(BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0)).ToString();
        }

        public override async Task CancelOrder(IRequest request)
        {
            var htxCancelOrderRequest = request as HtxCancelOrderRequest;

            var htxOrderResponse = htxCancelOrderRequest.Order.Instrument.Type?.ToLower() == Constants.Future
                ? await CancelSpotOrder(new HtxCancelSpotOrderRequest()
                {
                    Method = string.Empty,
                    Instrument = htxCancelOrderRequest.Order.Instrument,
                    OrderIdExternal = htxCancelOrderRequest.Order.IdExternal
                })
                : await CancelSpotOrder(new HtxCancelSpotOrderRequest()
                {
                    Method = string.Empty,
                    Instrument = htxCancelOrderRequest.Order.Instrument,
                    OrderIdExternal = htxCancelOrderRequest.Order.IdExternal
                });

            htxCancelOrderRequest.Order.Status = OrderState.Filled;
            htxCancelOrderRequest.Order.StatusText = _orderStateDescriptionProvider.Get(htxCancelOrderRequest.Order.Status);
            htxCancelOrderRequest.Order.Updated = DateTime.UtcNow;
        }

        /// <summary>
        /// The replacement order is created from the same Order instance, which CancelOrder has
        /// just updated with a new status and timestamp.
        /// </summary>
        public override async Task ChangeOrder(IRequest request)
        {
            var htxChangeOrderRequest = request as HtxChangeOrderRequest;
            var order = htxChangeOrderRequest.Order;

            // This cancel must finish before the replacement is sent.
            await CancelOrder(htxChangeOrderRequest);

            var replaceOrder = await CreateOrder(new HtxCreateOrderRequest()
            {
                Order = order
            });
        }

        /// <summary>
        /// Rebuilds SubAccounts from scratch on every call. The SpotMargin entry exists only when
        /// the configuration enables spot margin, which is why Disconnect clears it only under ccj.
        /// </summary>
        public override void Configure(ClientConfiguration clientConfiguration)
        {
            _apiKey = clientConfiguration.ApiKey;
            _secretKey = clientConfiguration.SecretKey;
            _requestClient.SetRateLimiting(clientConfiguration.EnableRateLimiting);
            _requestClient.SetAPIKey(HttpHeaderNames.ApiKey, _apiKey);
            _requestClient.SetReference(HttpHeaderNames.HtxBrokersId, clientConfiguration.Reference);
            ConnectionId = clientConfiguration.ConnectionId;
            ServerName = clientConfiguration.ServerName;
            IsTestMode = clientConfiguration.IsTestMode;
            SubAccounts = new Dictionary<string, SubAccount>
            {
                { Constants.Cash, new SubAccount() { Name = Constants.Cash } },
                { Constants.PositionsCategory, new SubAccount() { Name = Constants.PositionsCategory } }
            };

            if (clientConfiguration is HtxClientConfiguration htxClientConfiguration)
            {
                ccj = htxClientConfiguration.ConnectSpotMargin;
                if (htxClientConfiguration.ConnectSpotMargin)
                    SubAccounts.Add(Constants.SpotMargin, new SubAccount() { Name = Constants.SpotMargin });
            }

            // The API processor is created after the keys are read, so it always uses the
            // credentials from this configuration.
            _apiProcessor = new HtxAPIProcessor(_apiKey, _secretKey, new APICacheManager());
            _apiProcessor.SetCacheTime(clientConfiguration.CacheTime);
            _apiProcessor.RequestClient = _requestClient;
        }
        
        /// <summary>
        /// In private mode this loads balances into the portfolio, then resubscribes known markets
        /// and the private channels. It always returns true.
        /// </summary>
        public override async Task<bool> Connect(IRequest request)
        {
            if (IsPrivate)
            {
                var resultAuthorization = false;

                // Retries authorization every 2 seconds with no attempt limit, so Connect does not
                // return until authorization succeeds. The first attempt also waits 2 seconds.
                while (!resultAuthorization)
                {
                    await Task.Delay(2000);
                    resultAuthorization = await Task.Run(async () => { return await Authorization(); });
                }
            }

            if (IsPrivate && ccj)
            {
                var marginAccounts = await GetMarginAccountsBalanceV2(new QueryMarginAccountBalanceRequest());
                foreach (var marginAccount in marginAccounts.Data)
                {
                    // Isolated margin accounts carry a symbol and are keyed as symbol, slash,
                    // upper-case currency, for example "btcusdt/USDT". Accounts without a symbol
                    // are keyed by the upper-case currency alone.
                    if (marginAccount.Symbol != null)
                    {
                        foreach (var list in marginAccount.CurrencyBalances)
                        {
                            InsertItemPortfolio(Constants.SpotMargin,
                                string.Concat(marginAccount.Symbol, Constants.ForwardSlash,
                                    list.Currency.ToUpper()), (decimal)list.Balance,
                                (decimal)list.AvailableForWithdrawal);
                        }
                    }
                    else
                    {
                        if (marginAccount.CurrencyBalances != null)
                        {
                            foreach (var list in marginAccount.CurrencyBalances)
                            {
                                InsertItemPortfolio(Constants.SpotMargin, list.Currency.ToUpper(),
                                    (decimal)list.Balance, (decimal)list.AvailableForWithdrawal);
                            }
                        }
                    }
                }
            }
            else if (IsPrivate && !ccj)
            {
                var spotAccountBalance = await GetSpotAccountBalance(new QueryAccountBalanceRequest());
                if (spotAccountBalance.Data != null)
                {
                    foreach (var accountBalance in spotAccountBalance.Data)
                    {
                        foreach (var list in accountBalance.List)
                        {
                            // One portfolio entry is inserted for each element of list.Type, all
                            // under the same currency key.
                            foreach (var text in list.Type)
                            {
                                InsertItemPortfolio(Constants.Cash, list.Currency.ToUpper(), text.Trade, text.Frozen);
                            }
                        }
                    }
                }
            }

            // Rebuilds one subscription request from every market already registered, so that
            // market data resumes after a connect.
            var subscribe = new SpotMarketSubscriptionRequest();
            foreach (var itemSubscribed in subscribedMarketMarkets)
            {
                subscribe.Markets.Add(itemSubscribed.Value.Market);
            }

            if (subscribe.Markets.Count > 0)
            {
                await SubcribeMarketDataWebSockets(subscribe);
            }

            if (IsPrivate)
            {
                await SubscribePrivateWebSocket();
                if (ccj)
                    await SubscribePrivateSpotMarginWebSocket();
            }

            return true;
        }

        /// <summary>
        /// Clears local positions, orders and sub-account contents before closing the market-data
        /// sockets. The private socket is disposed only in private mode.
        /// </summary>
        public override void Disconnect()
        {
            _positionCollection?.Clear();
            _orderCollection?.Clear();

            SubAccounts[Constants.PortfolioOptions].Clear();
            SubAccounts[Constants.PositionsCategory].Clear();
            if (ccj)
                SubAccounts[Constants.SpotMargin].Clear();

            UnsubcribeMarketDataWebSockets();
            if (cci != null && IsPrivate)
            {
                cci.Dispose();
            }
        }

        /// <summary>
        /// Returns null when no instrument is set. Every non-spot instrument is requested as a
        /// swap.
        /// </summary>
        public override IRequest GetDepthDataRequest(DataSeriesParams dataSeriesParams)
        {
            if (dataSeriesParams.Instrument == null)
            {
                return null;
            }

            var depthDataRequest = new DepthDataRequest()
            {
                Symbol = dataSeriesParams.Instrument.Symbol,
                MinLotSize = dataSeriesParams.Instrument.MinLotSize,
            };

            if (dataSeriesParams.Instrument.Type.ToUpper() == Constants.Spot)
            {
                depthDataRequest.MarketType = MarketType.Spot;
            }
            else
            {
                depthDataRequest.MarketType = MarketType.Swap;
            }

            return depthDataRequest;
        }

        /// <summary>
        /// Ex: https://api.hbdm.com/index/market/history/kline?period=1min&size=200&symbol=BTC_NW
        /// </summary>
        public override async Task<IResponse> GetHistoricalData(IRequest request)
        {
            // Every request is sent through the futures kline call with a 20-second timeout.
            var historicalDataRequest = request as HtxHistoricalCandlesRequest;
            var res = await GetFutureKlineDataLines(historicalDataRequest, timeout: 20000);
            var data = res.List.ToList();

            return new GetHistoricalDataResponse()
            {
                Symbol = historicalDataRequest.Symbol,
                Data = data.Select(d => d as ICandle).ToList(),
                Result = APIResult.Successful,
            };
        }

        /// <summary>
        /// Spot requests keep endDate as given. Swap requests clamp the end to the current UTC
        /// time, so an end date in the future becomes now.
        /// </summary>
        public override IRequest GetHistoricalDataRequest(DataSeriesParams dataSeriesParams, DateTime startDate,
            DateTime endDate)
        {
            var kline = ConvertTimeFrame(period: dataSeriesParams.DataSeriesValue,
                timeType: dataSeriesParams.DataSeriesType.ToAbbr());
            if (dataSeriesParams.Instrument.Type.Equals(Constants.Spot, StringComparison.CurrentCultureIgnoreCase))
            {
                return new HtxSpotWsKlineRequest
                {
                    Symbol = dataSeriesParams.Instrument.Symbol,
                    Period = kline,
                    From = GetHtxMilisecondDateTime(startDate),
                    To = endDate,
                    Instrument = dataSeriesParams.Instrument
                };
            }
            else
            {
                return new HtxSwapKlineRequest
                {
                    Period = ConvertTimeFrame(period: dataSeriesParams.DataSeriesValue,
                        timeType: dataSeriesParams.DataSeriesType.ToAbbr()),
                    ContractCode = dataSeriesParams.Instrument.Symbol,
                    From = GetHtxMilisecondDateTime(startDate),
                    To = DateTime.UtcNow < endDate ? DateTime.UtcNow : endDate,
                    Instrument = dataSeriesParams.Instrument,
                };
            }
        }

        /// <summary>
        /// Loads spot, swap and coin-margined instruments in that order. If a step throws,
        /// instruments added so far are kept, Error is set, and Result still reads Successful.
        /// </summary>
        public override async Task<IResponse> GetInstruments(IRequest request)
        {
            var response = new GetInstrumentsResponse()
            {
                Result = APIResult.Successful,
                Data = new List<Instrument>()
            };

            try
            {
                // Spot symbols are listed in descending symbol order.
                var spotResult = (await GetSpotSymbols()).Data.OrderByDescending(i => i.Symbol);
                var swapContractInfos = (await GetSwapContractInfos()).Data;
                var cmfContracts = await GetCmfContractsInfo();
                var cfmMarkets = cmfContracts.Data.Select(c => c.Symbol).ToArray();
                var cmfContractInfos = await GetCmfMarketContractInfo();

                response.Data.AddRange(spotResult.Select(hsOrder =>
                    CreateInstrument(hsOrder, MarketType.Spot) as Instrument));

                response.Data.AddRange(swapContractInfos.Select(hsOrder =>
                    CreateInstrument(hsOrder, MarketType.Swap) as Instrument));
                
                // Only coin-margined contracts whose symbol appears in the contract list are
                // added.
                response.Data.AddRange(cmfContractInfos.Data.Where(c => cfmMarkets.Contains(c.Symbol)).Select(hsOrder =>
                    CreateInstrument(hsOrder, MarketType.Cmf) as Instrument));
            }
            catch (Exception e)
            {
                response.Error = new ErrorResult() { Message = e.Message };
                _logger.Log(MessageType.Error, e);
            }

            return response;
        }

        /// <summary>
        /// Fills an HtxInstrument from the market object that matches marketType. Any other
        /// combination, including MarketType.Cmf, returns an instrument with only Type set.
        /// </summary>
        private HtxInstrument CreateInstrument(object marketInfo, MarketType marketType,
            HtxSpotMarketSymbol symbolInfo = null)
        {
            var instrument = new HtxInstrument() { Type = marketType };
            if (marketType == MarketType.Swap)
            {
                if (marketInfo is HtxSwapContractInfo htxSwapContractInfo)
                {
                    instrument.Symbol = htxSwapContractInfo.ContractCode;
                    instrument.ExchangeSymbol = htxSwapContractInfo.Symbol;
                    instrument.Status = htxSwapContractInfo.ContractStatus.ToString();
                    instrument.PriceTick = htxSwapContractInfo.PriceTick;
                    instrument.ContractCode = htxSwapContractInfo.ContractCode;
                    instrument.ContractSize = htxSwapContractInfo.ContractSize;
                    instrument.TradePartition = htxSwapContractInfo.TradePartition;
                    instrument.DeliveryDate = htxSwapContractInfo.DeliveryDate;
                    instrument.DeliveryTime = htxSwapContractInfo.DeliveryTime;
                    instrument.CreateDate = htxSwapContractInfo.CreateDate;
                    instrument.Adjust = htxSwapContractInfo.Adjust;
                    instrument.PriceEstimated = htxSwapContractInfo.PriceEstimated;
                    instrument.SettlementDate = htxSwapContractInfo.SettlementDate;
                    instrument.SupportMarginMode = htxSwapContractInfo.SupportMarginMode;
                    instrument.OpenType = htxSwapContractInfo.OpenType;
                    instrument.BusinessType = htxSwapContractInfo.BusinessType;
                    instrument.Pair = htxSwapContractInfo.Pair;
                    instrument.ContractType = htxSwapContractInfo.ContractType;
                    instrument.PriceTick = htxSwapContractInfo.PriceTick;
                    instrument.ContractSize = htxSwapContractInfo.ContractSize;
                }
            }
            else if (marketType == MarketType.Spot)
            {
                if (marketInfo is HtxSpotSymbolInfo htxSpotSymbolInfo)
                {
                    instrument.Symbol = htxSpotSymbolInfo.Symbol;
                    instrument.State = htxSpotSymbolInfo.State;
                    instrument.Bc = htxSpotSymbolInfo.Bc;
                    instrument.Qc = htxSpotSymbolInfo.Qc;
                    instrument.ExchangeSymbol = htxSpotSymbolInfo.Sn;
                    instrument.Tpp = htxSpotSymbolInfo.Tpp;
                    instrument.Fp = htxSpotSymbolInfo.Fp;
                    instrument.Toa = htxSpotSymbolInfo.Toa;
                    instrument.Tet = htxSpotSymbolInfo.Tet;
                    instrument.Tags = htxSpotSymbolInfo.Tags;
                    instrument.Tm = htxSpotSymbolInfo.Tm;
                    instrument.Sp = htxSpotSymbolInfo.Sp;
                    instrument.D = htxSpotSymbolInfo.D;
                    instrument.Bcdn = htxSpotSymbolInfo.Bcdn;
                    instrument.Tca = htxSpotSymbolInfo.Tca;
                    instrument.Voa = htxSpotSymbolInfo.Voa;
                    instrument.Vca = htxSpotSymbolInfo.Vca;
                    instrument.Qcdn = htxSpotSymbolInfo.Qcdn;
                    instrument.Elr = htxSpotSymbolInfo.Elr;
                    instrument.Tap = htxSpotSymbolInfo.Tap;
                    instrument.Ttp = htxSpotSymbolInfo.Ttp;
                    instrument.W = htxSpotSymbolInfo.W;
                    instrument.Te = htxSpotSymbolInfo.Te;
                    instrument.Ve = htxSpotSymbolInfo.Ve;
                    instrument.Dl = htxSpotSymbolInfo.Dl;
                    instrument.We = htxSpotSymbolInfo.We;
                    instrument.Cd = htxSpotSymbolInfo.Cd;
                    instrument.Ce = htxSpotSymbolInfo.Ce;
                    // The minimum order amount and value are copied only when symbolInfo is
                    // passed. GetInstruments never passes it, so they stay unset there.
                    if (symbolInfo != null)
                    {
                        instrument.Minoa = symbolInfo.MinOrderAmount;
                        instrument.Minov = symbolInfo.MinOrderValue;
                    }
                }
            }

            return instrument;
        }

        /// <summary>
        /// Branches on order type. IOC orders go out as market orders and are marked Filled locally
        /// right away. Stop types go through the stop endpoint. Every other type is sent as a limit
        /// order at the order price. Each branch sends a fresh Guid as the client order id and
        /// stores it in IdExternal.
        /// </summary>
        public async Task<HtxOrderResponse> CreateSpotOrder(HtxCreateOrderRequest request)
        {
            var orderSide = request.Order.Action == OrderAction.Buy
                ? Constants.SpotOrderSides.Buy
                : Constants.SpotOrderSides.Sell;

            switch (request.Order.Type)
            {
                case OrderType.IOC:
                {
                    var htxOrderRequest = new HtxCreateSpotOrderRequest
                    {
                        AccountId = request.Order.PortfolioId,
                        OrderType = request.Order.Action == OrderAction.Buy
                            ? SpotOrderTypesValues.BuyMarket
                            : SpotOrderTypesValues.SellMarket,
                        OrderIdEcternal = Guid.NewGuid().ToString(),
                        Call = orderSide + Constants.Underscore + request.Order.Type
                    };

                    var createSpotOrderResult = await base.CreateSpotOrder(htxOrderRequest);

                    var order = new HtxOrder
                    {
                        Price = request.Order.Price,
                        Amount = request.Order.Size,
                        Symbol = request.Order.Symbol,
                        Instrument = request.Instrument
                    };

                    var newOrderDateTime = DateTime.Now;
                    order.OrderIdExternal = createSpotOrderResult.Data;
                    order.Action = request.Order.Action;
                    order.Type = request.Order.Type;
                    // This status is set from the request result alone, not from a fill report.
                    order.Status = OrderState.Filled;
                    order.StatusText = _orderStateDescriptionProvider.Get(order.Status);
                    order.Updated = newOrderDateTime;
                    order.AccountId = htxOrderRequest.AccountId;
                    order.IdExternal = htxOrderRequest.OrderIdEcternal;
                    return new HtxOrderResponse
                    {
                        Result = APIResult.Successful,
                        Order = order
                    };
                }
                case OrderType.StopLimitIfTouched:
                case OrderType.Untriggered:
                {
                    var htxOrderRequest = new HtxCreateSpotStopOrderRequest
                    {
                        OrderIdEcternal = Guid.NewGuid().ToString(),
                        OrderType = OrderSideTypes.SingleStopLimiteMarket,
                        OrderSide = request.Order.Action == OrderAction.Buy
                            ? TriggerOrderSides.BuyMarket
                            : TriggerOrderSides.SellMarket,
                        OrderSizeAmount = request.Order.Size.ToString(CultureInfo.InvariantCulture),
                        Direction = TriggerOrderSides.DirectionBuy
                    };
                    var createSpotOrderResult = await base.CreateSpotStopOrder(htxOrderRequest);

                    var order = new HtxOrder
                    {
                        Price = request.Order.Price,
                        Amount = request.Order.Size,
                        Symbol = request.Order.Symbol,
                        Instrument = request.Instrument
                    };

                    order.OrderIdExternal = createSpotOrderResult.Data;
                    order.Action = request.Order.Action;
                    order.Type = request.Order.Type;
                    order.Status = OrderState.PendingNew;
                    order.StatusText = _orderStateDescriptionProvider.Get(order.Status);
                    order.Updated = DateTime.Now;
                    // The stop request sets no AccountId, so this copies the request's default
                    // value.
                    order.AccountId = htxOrderRequest.AccountId;
                    order.IdExternal = htxOrderRequest.OrderIdEcternal;
                    return new HtxOrderResponse
                    {
                        Result = APIResult.Successful,
                        Order = order
                    };
                }
                default:
                {
                    var htxOrderRequest = new HtxCreateSpotOrderRequest
                    {
                        AccountId = request.Order.PortfolioId,
                        Amount = request.Order.Size,
                        OrderType = request.Order.Action == OrderAction.Buy
                            ? SpotOrderTypesValues.BuyLimit
                            : SpotOrderTypesValues.SellLimit,
                        OrderIdEcternal = Guid.NewGuid().ToString(),
                        Price = request.Order.Price
                    };

                    var createSpotOrderResult = await base.CreateSpotOrder(htxOrderRequest);

                    var order = new HtxOrder
                    {
                        Price = request.Order.Price,
                        Amount = request.Order.Size,
                        Symbol = request.Order.Symbol,
                        Instrument = request.Instrument
                    };

                    order.OrderIdExternal = createSpotOrderResult.Data;
                    order.Action = request.Order.Action;
                    order.Type = request.Order.Type;
                    order.Status = OrderState.PendingNew;
                    order.StatusText = _orderStateDescriptionProvider.Get(order.Status);
                    order.Updated = DateTime.Now;
                    order.AccountId = htxOrderRequest.AccountId;
                    order.IdExternal = htxOrderRequest.OrderIdEcternal;
                    return new HtxOrderResponse
                    {
                        Result = APIResult.Successful,
                        Order = order
                    };
                }
            }
        }

        /// <summary>
        /// Switches cross mode first, waits 2.1 seconds, then sets isolated mode to dual_side.
        /// Failures are only logged, so callers cannot tell whether either switch took effect.
        /// </summary>
        public async Task SwitchPositionMode()
        {
            try
            {
                await SelectCrossPositionMode(new HtxPositionModeForCrossRequest()
                    { PosMode = CrossPositionMode.execution });
                await Task.Delay(2100);
                await SelectIsolatedPositionMode(new HtxPositionModeForIsolatedRequest() { PosMode = "dual_side" });
            }
            catch (Exception e)
            {
                _logger.Log(MessageType.Error, e);
            }
        }

        public async Task<HtxOrderResponse> CreateSpotStopOrder(Quasania.Core.DataProviders.Htx.Models.Request.Quasania.Core.DataProviders.Htx.Models.Request.HtxCreateSpotStopOrderRequest request)
        {
            var createSpotOrderResult = await base.CreateSpotStopOrder(request);

            var order = new HtxOrder
            {
                OrderIdExternal = createSpotOrderResult.Data,
                Status = OrderState.PendingNew,
                StatusText = _orderStateDescriptionProvider.Get(OrderState.PendingNew),
                Updated = DateTime.UtcNow
            };

            return new HtxOrderResponse
            {
                Result = APIResult.Successful,
                Order = order
            };
        }

        /// <summary>
        /// Returns null when spot margin is not configured, so callers must handle a null response.
        /// </summary>
        public async Task<HtxMarginOrderResponse> CreateSpotAutoMarginOrder(HtxCreateMarginOrderRequest request)
        {
            if (!ccj)
                return null;
            
            var htxOrderRequest = new HtxCreateMarginOrderRequest
            {
                AccountId = request.Order.PortfolioId,
                Amount = request.Order.Size,
                OrderType = request.Order.Action == OrderAction.Buy
                    ? SpotOrderTypesValues.BuyMarket
                    : SpotOrderTypesValues.SellMarket,
                OrderIdEcternal = Guid.NewGuid().ToString(),
                Price = request.Order.Price,
                Symbol = request.Order.Symbol,
                Side = request.Order.Action == OrderAction.Buy ? "buy" : "sell",
            };

            var createSpotOrderResult = await base.CreateSpotAutoMarginOrder(htxOrderRequest);

            var order = new HtxOrder
            {
                Price = request.Order.Price,
                Amount = request.Order.Size,
                Symbol = request.Order.Symbol,
                Instrument = request.Instrument
            };

            var newOrderDateTime = DateTime.Now;
            order.OrderIdExternal = createSpotOrderResult.Data;
            order.Action = request.Order.Action;
            order.Type = request.Order.Type;
            // The margin order is sent as a market order and marked Filled from the request
            // result.
            order.Status = OrderState.Filled;
            order.StatusText = _orderStateDescriptionProvider.Get(order.Status);
            order.Updated = newOrderDateTime;
            order.AccountId = htxOrderRequest.AccountId;
            order.IdExternal = htxOrderRequest.OrderIdEcternal;
            return new HtxMarginOrderResponse
            {
                Result = APIResult.Successful,
                Order = order
            };
        }

        /// <summary>
        /// Sends the prebuilt futures order from the request. ToHtxOrder turns the result into the
        /// local order response.
        /// </summary>
        public async Task<HtxOrderResponse> CreateFutureOrder(HtxCreateOrderRequest request)
        {
            var futureOrderRequest = request.HtxFutureOrder;
            var createFutureOrderResult = await base.CreateFutureOrder(futureOrderRequest);
            var orderCreated = futureOrderRequest.ToHtxOrder(request, createFutureOrderResult, _orderStateDescriptionProvider);

            return orderCreated;
        }

        public async Task<HtxOrderResponse> CreateFutureTriggerOrder(HtxCreateOrderRequest request)
        {
            var futureOrderRequest = request.HtxFutureOrder;
            var createFutureOrderResult = await base.CreateFutureTriggerOrder(futureOrderRequest);
            var orderCreated = futureOrderRequest.ToHtxOrder(request, createFutureOrderResult, _orderStateDescriptionProvider);

            return orderCreated;
        }

        /// <summary>
        /// The returned order carries only the exchange id and a Filled status. No symbol, price or
        /// size is set.
        /// </summary>
        public async Task<HtxOrderResponse> CancelSpotOrder(HtxCancelSpotOrderRequest request)
        {
            var htxOrderResponse = await base.CancelSpotOrder(request);

            var order = new HtxOrder()
            {
                OrderIdExternal = htxOrderResponse.Data,
                Status = OrderState.Filled,
                StatusText = _orderStateDescriptionProvider.Get(OrderState.Filled),
            };

            return new HtxOrderResponse()
            {
                Result = APIResult.Successful,
                Order = order
            };
        }
    }
}
