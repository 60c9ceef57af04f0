/*
 * Keeps per-symbol futures and spot order books filled from websocket depth increments, and
 * forwards cloned snapshots to the depth callbacks registered for each symbol, at most once per 15
 * ms per symbol. The constructor sets the request window and routes each kind of private socket
 * message to a handler here or elsewhere in the client. Wallet messages create or update assets in
 * the Spot, Margin and Futures sub-accounts and raise AssetChanged. Each trade message becomes a
 * one-price candle, refreshes the last-price map for its market, and is queued to candle callbacks
 * on the WPF dispatcher. The remaining private methods await another client method and return its
 * result unchanged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Core.DataProviders.Kucoin.WebSockets;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Chart.Classes;
using Quasania.Chart.Enums;
using Quasania.Chart.Interfaces;
using Quasania.Model.Model;
using System.Security.Cryptography;
using System.Collections.Concurrent;

namespace Quasania.Core.DataProviders.Kucoin
{
    public partial class KucoinClient : CommonClient
    {
        private DisposableKucoinWebSocketClient _webSocketClient;
        /// <summary>
        /// Holds the SequenceEnd of the most recent spot increment. It is one value for all spot
        /// symbols, so each message overwrites it whatever its symbol.
        /// </summary>
        private long _spotOrderBookSequenceId = 0;

        /// <summary>
        /// Maps each depth callback delegate to an IRequest, so a callback can be matched to a
        /// request.
        /// </summary>
        private ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest> _subscriptionRequestsByDepthCallback = new ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest>();
        /// <summary>
        /// Futures books keyed by symbol, created lazily by the depth handler with 100 levels.
        /// Concurrent, so socket threads can add books without a lock.
        /// </summary>
        private ConcurrentDictionary<string, OrderBook> _futuresOrderBooks = new ConcurrentDictionary<string, OrderBook>();
        private ConcurrentDictionary<string, OrderBook> _spotOrderBooks = new ConcurrentDictionary<string, OrderBook>();

        public Dictionary<double, PriceLevel> DictAskPrices = new Dictionary<double, PriceLevel>();
        public Dictionary<double, PriceLevel> DictBidPrices = new Dictionary<double, PriceLevel>();

        private UserDataWebSocketMessages _userSocketMessages;
        private Guid _pingUserSocketTimerGuid;
        private string _pingUserSocketTimerName;

        /// <summary>
        /// Account id to account type text. The spot wallet handler reads it to pick the Spot or
        /// Margin sub-account.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _subAccountsById = new ConcurrentDictionary<string, string>();

        // Performance optimization - time-based throttling, one last send time per symbol
        private readonly Dictionary<string, DateTime> _lastProcessTime = new Dictionary<string, DateTime>();
        /// <summary>
        /// The gap since the last forward must be strictly greater than this. With the last forward
        /// at t=100 ms, a message at 110 ms is dropped and one at 116 ms is sent.
        /// </summary>
        private readonly TimeSpan _minProcessInterval = TimeSpan.FromMilliseconds(15);

        public KucoinClient(ClientConfiguration configuration = default)
        {
            _requestClient = new RequestClient();
            SubAccounts = new Dictionary<string, SubAccount>
                {
                    { Constants.Kucoin.Subaccounts.Spot.DataProviderID, new SubAccount{ Name = Constants.Kucoin.Subaccounts.Spot.DataProviderID } },
                    { Constants.Kucoin.Subaccounts.Margin.DataProviderID, new SubAccount{ Name = Constants.Kucoin.Subaccounts.Margin.DataProviderID } },
                    { Constants.Kucoin.Subaccounts.Futures.DataProviderID, new SubAccount{ Name = Constants.Kucoin.Subaccounts.Futures.DataProviderID } }
                };
            // Milliseconds, passed to the request client under the recWindow header name so that
            // every request carries it.
            _recWindow = 5000;
            _requestClient.SetRecWindow(Constants.Kucoin.HeaderAttrs.recWindow, _recWindow);
            _userSocketMessages = new UserDataWebSocketMessages();
            // Handlers are assigned before Configure runs, so messages arriving during
            // configuration already have a target.
            _userSocketMessages.DepthMessageHandler = KucoinWebSocketDepthHandler;
            _userSocketMessages.OrdersMessageHandler = OnOrderResponse;
            _userSocketMessages.StopOrdersMessageHandler = UpdateOrder;
            _userSocketMessages.PositionMessageHandler = UpdatePosition;
            _userSocketMessages.WalletFutureMessageHandler = KucoinWebSocketWalletFutureHandler;
            _userSocketMessages.WalletSpotMessageHandler = KucoinWebSocketWalletSpotHandler;

            // The parameter defaults to null, so a client built without arguments stays
            // unconfigured until Configure is called later.
            if (configuration != null)
            {
                Configure(configuration);
            }
        }

        private void KucoinWebSocketDepthHandler(KucoinOrderBookResponse<KucoinIncrementOrderBookInfo> response)
        {
            if (response == null) return;

            if (response.Category == KucoinMarketType.Future)
            {
                if (!_futuresOrderBooks.TryGetValue(response.Symbol, out var orderBook))
                {
                    // On the first message for a symbol, a 100-level book is created and stored.
                    // Later messages reuse it.
                    orderBook = new OrderBook { Levels = 100 };
                    _futuresOrderBooks.TryAdd(response.Symbol, orderBook);
                }

                var time = response.Sequence.ToLocalTime();
                // A futures increment carries a single change, not arrays. Its size is in
                // contracts, so it is scaled by the multiplier: size 10 with multiplier 0.001
                // gives 0.01.
                KucoinIncrementFutureBookOrderInfo change = response.Orders.Change;
                // The side comes from comparing the change type with Constants.Kucoin.Ask. Any
                // other value is treated as a bid.
                var isAsk = change.Type == Constants.Kucoin.Ask;
                var bookOrderInfo = new KucoinBookOrderInfo
                {
                    Price = change.Price,
                    Size = change.Size * response.Multiplier
                };
                UpdatePriceLevel(bookOrderInfo, isAsk);
            }
            else // Spot
            {
                if (!_spotOrderBooks.TryGetValue(response.Symbol, out var orderBook))
                {
                    orderBook = new OrderBook { Levels = 100 };
                    _spotOrderBooks.TryAdd(response.Symbol, orderBook);
                }
                var time = response.Sequence.ToLocalTime();

                // A spot increment carries arrays for both sides. Each ask is applied with isAsk
                // true, then each bid with false.
                foreach (var item in response.Orders.Changes.Asks.Where(a => true))
                {
                    UpdatePriceLevel(item, true);
                }
                foreach (var item in response.Orders.Changes.Bids.Where(a => true))
                {
                    UpdatePriceLevel(item, false);
                }
                _spotOrderBookSequenceId = response.Orders.SequenceEnd;
            }

            lock (_depthLock)
            {
                // The indexer throws KeyNotFoundException if no callback list exists for the
                // symbol. That would end the handler after the book update but before any
                // callback.
                var callbacks = response.Category == KucoinMarketType.Future ? _depthFuturesCallbacks[response.Symbol] : _depthSpotCallbacks[response.Symbol];

                // The 15 ms throttle keeps one timestamp per symbol, read once per message, so a
                // message that passes it reaches every callback of its symbol.
                var currentTime = DateTime.UtcNow;
                var lastProcessTime = _lastProcessTime.GetValueOrDefault(response.Symbol);
                foreach (var callback in callbacks)
                {
                    if (currentTime - lastProcessTime > _minProcessInterval)
                    {
                        _lastProcessTime[response.Symbol] = currentTime;

                        //  CLONE THE ORDER BOOK BEFORE SENDING TO UI
                        var orderBookToSend = CloneOrderBook(response.Category == KucoinMarketType.Future ? _futuresOrderBooks[response.Symbol] : _spotOrderBooks[response.Symbol]);
                        var resultToSend = new OrderBookResult { Snapshot = orderBookToSend, IsIncrement = true };

                        // IsIncrement is true and the third argument is null for every message
                        // forwarded here.
                        callback?.Invoke(response.Symbol, resultToSend, null);
                    }
                }
            }
        }

        /// <summary>
        /// Futures wallet balance change
        /// </summary>
        /// <param name="response">Balance message</param>
        private void KucoinWebSocketWalletFutureHandler(KucoinPrivateWebsocketResponse<KucoinFutureBalanceResponse> response)
        {
            try
            {
                Asset asset;
                var balance = response.Data;
                // A currency absent from the Futures sub-account is added only when its wallet
                // balance is non-zero. A known asset is always updated, even down to zero.
                if (!SubAccounts[Constants.Kucoin.Subaccounts.Futures.DataProviderID].ContainsAsset(balance.Currency))
                {
                    if (balance.WalletBalance == 0)
                    {
                        return;
                    }
                    asset = new Asset { AssetName = balance.Currency, SubAccount = Constants.Kucoin.Subaccounts.Futures.DataProviderID };
                    SubAccounts[Constants.Kucoin.Subaccounts.Futures.DataProviderID].AddAsset(asset);
                }
                else
                {
                    asset = SubAccounts[Constants.Kucoin.Subaccounts.Futures.DataProviderID].GetAsset(balance.Currency);
                }
                asset.AssetName = balance.Currency;
                // The asset balance comes from AvailableBalance, not WalletBalance; null becomes
                // 0.
                asset.Balance = balance.AvailableBalance.GetValueOrDefault();
                AssetChanged?.Invoke(this, new AssetChangedResponse { Asset = asset });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Spot and margin wallet balance change
        /// </summary>
        /// <param name="response">Balance message</param>
        private void KucoinWebSocketWalletSpotHandler(KucoinPrivateWebsocketResponse<KucoinSpotBalanceResponse> response)
        {
            try
            {
                Asset asset;
                var balance = response.Data;
                // The message is dropped when its account id is unknown and its relation event
                // does not mention margin. When the account id is unknown but the event mentions
                // margin, accountType stays null and the margin branch below takes it.
                if (!_subAccountsById.TryGetValue(balance.AccountId, out var accountType) && !balance.RelationEvent.Contains(Constants.Kucoin.AccountTypes.Margin))
                {
                    return;
                }

                // Account types containing the Trade text go to the Spot sub-account. Types that
                // contain neither Trade nor Margin fall through both branches and are ignored.
                if (accountType?.Contains(Constants.Kucoin.AccountTypes.Trade) == true)
                {
                    if (!SubAccounts[Constants.Kucoin.Subaccounts.Spot.DataProviderID].ContainsAsset(balance.Currency))
                    {
                        // Comparing a nullable with 0 is false when Available is null, so a new
                        // asset is still created and its balance set to 0 by GetValueOrDefault.
                        if (balance.Available == 0)
                        {
                            return;
                        }
                        asset = new Asset { AssetName = balance.Currency, SubAccount = Constants.Kucoin.Subaccounts.Spot.DataProviderID };
                        SubAccounts[Constants.Kucoin.Subaccounts.Spot.DataProviderID].AddAsset(asset);
                    }
                    else
                    {
                        asset = SubAccounts[Constants.Kucoin.Subaccounts.Spot.DataProviderID].GetAsset(balance.Currency);
                    }
                    asset.AssetName = balance.Currency;
                    asset.Balance = balance.Available.GetValueOrDefault();
                    AssetChanged?.Invoke(this, new AssetChangedResponse { Asset = asset });
                }
                else if (accountType == null || accountType.Contains(Constants.Kucoin.AccountTypes.Margin))
                {
                    if (!SubAccounts[Constants.Kucoin.Subaccounts.Margin.DataProviderID].ContainsAsset(balance.Currency))
                    {
                        // Same rule as the spot branch: a new currency with Available exactly 0 is
                        // skipped, while a null Available still creates the asset.
                        if (balance.Available == 0)
                        {
                            return;
                        }
                        asset = new Asset { AssetName = balance.Currency, SubAccount = Constants.Kucoin.Subaccounts.Margin.DataProviderID };
                        SubAccounts[Constants.Kucoin.Subaccounts.Margin.DataProviderID].AddAsset(asset);
                    }
                    else
                    {
                        asset = SubAccounts[Constants.Kucoin.Subaccounts.Margin.DataProviderID].GetAsset(balance.Currency);
                    }
                    asset.AssetName = balance.Currency;
                    asset.Balance = balance.Available.GetValueOrDefault();
                    AssetChanged?.Invoke(this, new AssetChangedResponse { Asset = asset });
                }
            }
            catch (Exception)
            {
            }
        }

        #region Candle WebSocket handling

        /// <summary>
        /// Process trade
        /// </summary>
        private void ProcessTrade(KucoinTradeResponse message, List<Action<string, IEnumerable<ICandle>>> CandlestickSubscriptionList, string Symbol, Quasania.Model.Model.Instrument selectedInstrument)
        {
            var mess = message.Trade;
            List<ICandle> candles = new List<ICandle>();
            // The timestamp falls back from Time to TimeStep, then to default(DateTime) when both
            // are null.
            var trateTime = mess.Time ?? mess.TimeStep.GetValueOrDefault();
            // Open, high, low and close all use the trade price and volume uses the trade size, so
            // each trade is a zero-range candle.
            candles.Add(new Candle(trateTime.ToLocalTime(), (double)mess.Price, (double)mess.Price, (double)mess.Price, (double)mess.Price, (double)mess.Size, true));

            //  Update last prices
            if (selectedInstrument.Type.ToUpper() == Constants.FUTURE)
            {
                // AddOrUpdate stores the latest trade price whether or not the symbol was already
                // present.
                _futureLastPrices.AddOrUpdate(selectedInstrument.Symbol, (double)mess.Price,
                    (symbol, oldPrice) => (double)mess.Price);
            }
            else
            {
                _spotLastPrices.AddOrUpdate(selectedInstrument.Symbol, (double)mess.Price,
                    (symbol, oldPrice) => (double)mess.Price);
            }

            // The lock covers only queuing the work. The callbacks themselves run later on the UI
            // thread, outside it.
            lock (_candlestickLock)
            {
                //  Invoke callbacks
                foreach (var callback in CandlestickSubscriptionList)
                {
                                        // Every queued callback gets the same candles list
                                        // instance. Application.Current must exist, or this line
                                        // throws.
                                        Application.Current.Dispatcher.InvokeAsync(
                        () => { callback?.Invoke(Symbol, candles); });
                    }
            }
        }
        #endregion Candle WebSocket handling

        #region User data handling

        /// <summary>
        /// Get candle sticks request
        /// </summary>
        /// <param name="request">Request with</param>
        private async Task<KlineCandleStickResponse> GetKlinesCandleSticksSource(GetKlinesCandleSticksRequest request)
        {
            // Awaits GetCandleSticksAsync with the same request object and returns its response
            // unchanged.
            return await GetCandleSticksAsync(request);
        }

        #endregion

        #region Future API endpoints

        /// <summary>
        /// Get all current open positions
        /// </summary>
        /// <returns></returns>
        private async Task<BaseCollectionResponse<PositionResponse>> GetCurrentPositions()
        {
            // Returns the result of GetPositionsList.
            return await GetPositionsList();
        }

        #endregion

        #region Trade API endpoints

        /// <summary>
        /// Get all symbols on which there are open orders
        /// </summary>
        /// <returns>Set of unique symbols on which there are open orders</returns>
        private async Task<BaseApiResponse<SymbolsWithOpenOrderResponse>> GetSymbolsWithOpenedOrdersSpot()
        {
            // Returns the result of GetSymbolsWithOpenOrders, which takes no arguments here.
            return await GetSymbolsWithOpenOrders();
        }

        /// <summary>
        /// Open Orders Spot
        /// </summary>
        private async Task<BaseCollectionResponse<OpenOrderResponseSpot>> GetOpenOrdersSpot(string symbol)
        {
            // Passes the symbol straight to GetOpenSpotOrders.
            return await GetOpenSpotOrders(symbol);
        }

        /// <summary>
        /// Request for orders listing for the futures market
        /// </summary>
        /// <param name="selectedPage">The page to select</param>
        /// <returns>Response</returns>
        private async Task<BaseApiResponse<OrderListData<OrderFuture>>> GetOrdersDataProviderAsyncFuture(int selectedPage = 1)
        {
            // Page numbers start at 1 by default and are passed on unchanged.
            return await GetFutureOrders(selectedPage);
        }

        /// <summary>
        /// Request for orders listing for the spot market
        /// </summary>
        /// <param name="selectedPage">The page to select</param>
        /// <returns>Response</returns>
        private async Task<BaseApiResponse<OrderListData<OrderSpot>>> GetOrdersDataProviderAsyncSpot(int selectedPage = 1)
        {
            // Same paging as the futures variant, through GetSpotOrders.
            return await GetSpotOrders(selectedPage);
        }



        /// <summary>
        /// Get Isolated Margin Risk Limit
        /// </summary>
        /// <param name="symbol">Symbol to query</param>
        private async Task<BaseApiResponse<KucoinLeverageData>> GetIsolatedMarginRiskLimit(string symbol)
        {
            // Delegates to GetFutureLeverage for the symbol and returns its leverage data.
            return await GetFutureLeverage(symbol);
        }

        /// <summary>
        /// Change Isolated Margin Risk Limit
        /// </summary>
        /// <param name="request">Request with parameters</param>
        private async Task<BaseApiResponse<object>> ChangeIsolatedMarginRiskLimit(KucoinChangeLeverageRequest request)
        {
            // Forwards the request object to ChangeFutureLeverage; the response payload is
            // untyped.
            return await ChangeFutureLeverage(request);
        }

        /// <summary>
        /// Get all futures accounts
        /// </summary>
        /// <returns></returns>
        private async Task<BaseApiResponse<FutureAccountOverviewResponse>> GetAllFoutureAccounts()
        {
            // Returns the result of GetFuturesAccountOverview.
            return await GetFuturesAccountOverview();
        }

        /// <summary>
        /// Get all spot accounts
        /// </summary>
        private async Task<BaseCollectionResponse<AccountsResponse>> GetAllSpotAccounts()
        {
            // Returns the collection from GetAccounts.
            return await GetAccounts();
        }

        /// <summary>
        /// Get details of the account asset
        /// </summary>
        /// <param name="id">ID of the account</param>
        private async Task<BaseApiResponse<AccountsResponse>> GetAllSpotAccountsDetail(string id)
        {
            // The account id is passed to GetSpotAccountBalance, which returns a single account
            // record.
            return await GetSpotAccountBalance(id);
        }

        /// <summary>
        /// Get all margin accounts
        /// </summary>
        private async Task<BaseApiResponse<MarginAccountsResponse>> GetAllMarginSpotAccounts()
        {
            // Returns the result of GetMarginAccountsAsync.
            return await GetMarginAccountsAsync();
        }
        #endregion
    }
}
