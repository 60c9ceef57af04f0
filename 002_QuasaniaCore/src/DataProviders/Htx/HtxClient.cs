/*
 * Adapts the HTX exchange API to the shared client model and keeps live order books and account
 * balances up to date from websocket pushes. The constructor sets up the request client and its
 * receive window. It then attaches one handler per message kind to the shared `_htxMessages`
 * object, and only after that applies any configuration. The public query methods forward to
 * request methods of this partial class; the spot instrument list is filtered to online symbols.
 * The depth handler builds one order book per symbol and market, first from a snapshot and then
 * from increments, and passes each result to the registered callbacks while holding `_depthLock`.
 * The account handlers turn pushed balances into `Asset` entries in `SubAccounts` and raise
 * `AssetChanged` and `AccountChanged`.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Htx.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Market;
using HtxDepthApiResponse = Quasania.Core.DataProviders.Htx.BaseApiResponse<Quasania.Core.DataProviders.Htx.Models.WebSockets.HtxDepthTick>;
using OrderBook = Quasania.Core.DataProviders.Common.OrderBooks.OrderBook;
using OrderBookResult = Quasania.Core.DataProviders.Common.OrderBooks.OrderBookResult;
using HtxOrderBookLevel = Quasania.Core.DataProviders.Htx.Models.WebSockets.HtxOrderBookLevel;
using HtxDepthTick = Quasania.Core.DataProviders.Htx.Models.WebSockets.HtxDepthTick;
using HtxSpotAccountUpdate = Quasania.Core.DataProviders.Htx.Models.WebSockets.HtxSpotAccountUpdate;
using HtxSpotOrderUpdateResponse = Quasania.Core.DataProviders.Htx.BaseApiResponse<Quasania.Core.DataProviders.Htx.Models.WebSockets.HtxSpotOrderUpdate>;
using HtxPositionUpdateResponse = Quasania.Core.DataProviders.Htx.BaseCollectionResponse<Quasania.Core.DataProviders.Htx.Models.WebSockets.HtxPositionUpdate>;
using HtxFutureAccountUpdateResponse = Quasania.Core.DataProviders.Htx.BaseCollectionResponse<Quasania.Core.DataProviders.Htx.Models.WebSockets.HtxFutureAccountUpdate>;
using HtxFutureOrderUpdate = Quasania.Core.DataProviders.Htx.Models.WebSockets.HtxFutureOrderUpdate;
using HtxFutureTriggerOrderUpdateResponse = Quasania.Core.DataProviders.Htx.BaseCollectionResponse<Quasania.Core.DataProviders.Htx.Models.Response.HtxFutureTriggerOrderUpdate>;
using Quasania.Core.DataProviders.Htx.Models.Request;

namespace Quasania.Core.DataProviders.Htx
{
    public partial class HtxClient : CommonClient
    {
        public string ApiKey => _apiKey;
        public string SecretKey => _secretKey;
        private DisposableHtxWebSocketClient? _htxPrivateSocketClient;
        private readonly UserDataWebSocketMessages _htxMessages;
        /// <summary>
        /// Maps each registered depth callback delegate to the request it came with; because the
        /// delegate is the key, the same delegate can be stored at most once.
        /// </summary>
        private readonly ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest> _depthCallbacks =  new();
        /// <summary>
        /// Futures and spot books are kept in separate dictionaries, so one symbol name traded in
        /// both markets gets two independent books.
        /// </summary>
        private readonly ConcurrentDictionary<string, OrderBook> _depthFuturesOrderBooks = new();
        private readonly ConcurrentDictionary<string, OrderBook> _depthSpotOrderBooks = new();
        /// <summary>
        /// Cross-margin balance pushes are applied by the spot account handler only while this flag
        /// is true; otherwise they are ignored.
        /// </summary>
        private bool _subscribedToBalanceAndPositionWebsocket;
        /// <summary>
        /// Maps exchange account ids to sub-account names; the spot account handler drops updates
        /// whose id is not in this map.
        /// </summary>
        private readonly ConcurrentDictionary<long, string> _accountMappings =  new();
        /// <summary>
        /// Clamps a requested date so that it is never earlier than _earliestCandleDate. Later dates pass through
        /// unchanged.
        /// </summary>
        private static DateTime EnforceMinDate(DateTime date)
        {
            // The comparison is strict, so a date equal to the minimum takes the final return with
            // the same value.
            if (date < _earliestCandleDate)
                return _earliestCandleDate;

            return date;
        }

        public HtxClient(ClientConfiguration? configuration = null)
        {
            _requestClient = new();
            // The receive window is 30000 and is passed to the request client below, under the
            // receive-window header key.
            _recWindow = 30000;

            #region Initialize common websocket handlers

            // All handlers are assigned before `Configure` runs, so any socket set up during
            // configuration finds them already in place.
            _htxMessages = new();

            _htxMessages.DepthMessageHandler = new WebSocketMessageHandler<HtxDepthApiResponse>(DepthMessageHandler);
            _htxMessages.SpotAccountMessageHandler = new WebSocketMessageHandler<HtxSpotAccountUpdate>(_htxMessages_SpotAccountMessageHandler);
            _htxMessages.SpotOrderMessageHandler = new WebSocketMessageHandler<HtxSpotOrderUpdateResponse>(ListenPrivateSpotOrderChannel);
            _htxMessages.PositionMessageHandler = new WebSocketMessageHandler<HtxPositionUpdateResponse>(BindPosition);
            _htxMessages.FutureAccountMessageHandler = new WebSocketMessageHandler<HtxFutureAccountUpdateResponse>(_htxMessages_FutureAccountMessageHandler);
            _htxMessages.FutureOrderMessageHandler = new WebSocketMessageHandler<HtxFutureOrderUpdate>(ProcessFutureOrderUpdate);
            _htxMessages.FutureTriggerOrderMessageHandler = new WebSocketMessageHandler<HtxFutureTriggerOrderUpdateResponse>(ProcessFutureTriggerOrderUpdate);
            _htxMessages.ConnectionStatusHandler = new WebSocketMessageHandler<HtxConnectionStatusResponse>(ConnectionStatusMessageHandler);

            #endregion

            _requestClient.SetRecWindow(Constants.HeaderKeyRecvWindow, _recWindow);

            // With no configuration the client is built with only the request client, receive
            // window and handlers set.
            if (configuration != null)
            {
                Configure(configuration);
            }
        }

        /// <summary>
        /// Retrieves the basic trading pair information supported by the system from the API : v2
        /// </summary>
        /// <remarks>
        /// Weight(IP): 1
        /// </remarks>
        public async Task<BaseCollectionResponse<HtxSpotSymbolInfo>> GetInstrumentsInfoSpot(MarketType mt)
        {
            var data = await GetSpotInstrumentsInfo(mt);

            // Only Spot and Margin results are narrowed to symbols in the online state; every
            // other market type is returned exactly as fetched.
            if (mt is MarketType.Spot or MarketType.Margin)
            {
                data.Data = data.Data.Where(a => a.State == Constants.SymbolOrderStateOnline).ToList();
            }

            return data;
        }

        /// <summary>
        /// Get spot market symbols.
        /// </summary>
        /// <remarks>
        /// Weight(IP): 1
        /// </remarks>
        public async Task<BaseCollectionResponse<HtxSpotMarketSymbol>> GetInstrumentsMarketSymbolSpot()
        {
            return await GetInstrumentsSpot();
        }

        /// <summary>
        /// Query market data overview, including market data for the last 24 hours.
        /// </summary>
        /// <remarks>
        /// Weight(IP): 1
        /// </remarks>
        public async Task<BaseCollectionResponse<HtxSpotTickerInfo>> GetTickersSpot()
        {
            return await GetSpotTickers();
        }

        /// <summary>
        /// Get swap candlestick (OHLC) data
        /// This endpoint retrieves candlestick charting data of specified contract
        /// </summary>
        /// <remarks>
        /// Weight(IP): 1
        /// </remarks>
        public async Task<HtxSwapKlineResponse> GetKlinesCandlesticks(HtxSwapKlineRequest request)
        {
            return await GetSwapKlines(request);
        }

        /// <summary>
        /// Get the balance of a specific account.
        /// </summary>
        /// <remarks>
        /// Weight(UID): 1
        /// </remarks>
        public async Task<BaseApiResponse<HtxSpotAccountData>> GetAccountBalance(long accountId)
        {
            return await GetAccountBalanceTrading(accountId);
        }

        /// <summary>
        /// Query account cross position details
        /// </summary>
        /// <remarks>
        /// Weight(UID): 5
        /// </remarks>
        public async Task<BaseApiResponse<CrossMarginAccountData>> GetCrossMarginAccountInfo()
        {
            return await GetCrossMarginAccountBalance();
        }

        /// <summary>
        /// Query accounts overview information.
        /// </summary>
        /// <remarks>
        /// Weight(UID): 5
        /// </remarks>
        public async Task<BaseCollectionResponse<HtxFutureAccountInfo>> GetFutureAccountOverviewInformation()
        {
            return await GetAccountInfo();
        }

        /// <summary>
        /// Query asset valuation.
        /// </summary>
        public async Task<BaseApiResponse<HtxAssetValuation>> GetFutureBalanceValuation(string valuationAsset = "USDT")
        {
            return await GetBalanceValuation(valuationAsset);
        }

        /// <summary>
        /// Query position limit, available open interest and position amount under cross margin mode or isolated margin mode
        /// </summary>
        /// <remarks>
        /// Weight(UID): 20
        /// </remarks>
        public async Task<BaseCollectionResponse<HtxCrossPositionLimitItem>> GetFutureLeverage(HtxCrossPositionLimitRequest request)
        {
            return await GetCrossPositionLimit(request);
        }

        #region Websocket

        /// <summary>
        /// The first message for a symbol is treated as a full snapshot that creates the book.
        /// Every later message is treated as an increment applied to the stored book.
        /// </summary>
        private void DepthMessageHandler(HtxDepthApiResponse response)
        {
            if (response == null)
            {
                return;
            }

            ConcurrentDictionary<string, OrderBook> orderBooks;
            List<Action<string, OrderBookResult, int?>> callback;

            // Any market type other than Future is routed to the spot books and spot callbacks.
            if (response.Type == MarketType.Future)
            {
                orderBooks = _depthFuturesOrderBooks;
                callback = _depthFuturesCallbacks[response.Symbol];
            }
            else
            {
                orderBooks = _depthSpotOrderBooks;
                callback = _depthSpotCallbacks[response.Symbol];
            }

            // A missing book means this is the first depth message for the symbol in this market,
            // so a new book is built and returned to callbacks marked `IsNewBook`.
            if (!orderBooks.TryGetValue(response.Symbol, out var orderBook))
            {
                // The book is limited to `DefaultDepth` levels by the truncate calls that follow
                // the inserts.
                orderBook = new OrderBook { Levels = DefaultDepth };
                orderBooks.TryAdd(response.Symbol, orderBook);

                foreach (var a in response.Tick.Asks)
                {
                    var ask = a.Price;
                    // Exchange sizes are scaled by the instrument's minimum lot size; for example,
                    // size 3 with `MinLotSize` 0.01 gives a quantity of 0.03.
                    var askQuantity = a.Size * response.MinLotSize;
                    orderBook.Insert(MarketDataType.Ask, ask, askQuantity);
                }
                foreach (var b in response.Tick.Bids)
                {
                    var bid = b.Price;
                    var bidQuantity = b.Size * response.MinLotSize;
                    orderBook.Insert(MarketDataType.Bid, bid, bidQuantity);
                }
                // Truncation runs only after all levels are inserted, so the cut is made against
                // the complete snapshot.
                orderBook.ReverseTruncateAsks();
                orderBook.TruncateBids();

                lock (_depthLock)
                {
                    try
                    {
                        // The try wraps the whole loop, so an exception from one callback ends
                        // delivery to the callbacks after it for this message.
                        foreach (var callbackItem in callback)
                        {
                            callbackItem?.Invoke(response.Symbol, new OrderBookResult()
                            {
                                Snapshot = orderBook,
                                IsNewBook = true,
                            }, null);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Returning here keeps the snapshot from also passing through the increment path
                // below.
                return;
            }

            #region remove old orders prices

            // Each side gets the set of prices present in this message, taken before any updates.
            // The book uses it to clear its own levels on that side.
            orderBook.ClearOverflowAsks((from a in response.Tick.Asks select (double)a.Price).ToHashSet());

            orderBook.ClearOverflowBids((from a in response.Tick.Bids select (double)a.Price).ToHashSet());

            #endregion

            // Increments use `Update` rather than `Insert`, with the same `MinLotSize` scaling as
            // the snapshot.
            foreach (var a in response.Tick.Asks)
            {
                var price = a.Price;
                var volume = a.Size * response.MinLotSize;
                orderBook.Update(MarketDataType.Ask, price, volume);
            }

            foreach (var b in response.Tick.Bids)
            {
                var price = b.Price;
                var volume = b.Size * response.MinLotSize;
                orderBook.Update(MarketDataType.Bid, price, volume);
            }

            // The book is truncated again after the updates, because new prices may have pushed it
            // past its level limit.
            orderBook.ReverseTruncateAsks();
            orderBook.TruncateBids();

            // An increment result sets `IsIncrement` and leaves `IsNewBook` at its default.
            // Callbacks receive the shared book object itself, not a copy made here.
            var data = new OrderBookResult()
            {
                IsIncrement = true,
                Snapshot = orderBook
            };

            lock (_depthLock)
            {
                try
                {
                    foreach (var callbackItem in callback)
                    {
                        callbackItem?.Invoke(response.Symbol, data, null);
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Routes each spot balance push by account id to either the spot sub-account or the
        /// cross-margin sub-account.
        /// </summary>
        private void _htxMessages_SpotAccountMessageHandler(HtxSpotAccountUpdate data)
        {
            try
            {
                if (!_accountMappings.TryGetValue(data.AccountId, out var AccountName))
                {
                    return;
                }

                // Skip frozen balance updates and empty margin updates
                if (data.AccountType == Constants.AccountTypeFrozen || (data.AccountType == Constants.AccountTypeMargin && data.Balance == 0))
                {
                    return;
                }

                // Only two mapped names are acted on, the spot name and the cross-margin name;
                // pushes for any other mapped account fall through without effect.
                if (AccountName == Constants.SubAccountSpot)
                {
                    Asset? asset;

                    // Check if the asset exists in the SpotAccount sub-account
                    if (!SubAccounts[Constants.SubAccountSpot].ContainsAsset(data.Currency))
                    {
                        // A zero balance for a currency not yet held is not added. An existing
                        // asset whose balance drops to zero is still updated to 0.
                        if (data.Balance == 0)
                            return;

                        // If the asset doesn't exist, create and add it to the SpotAccount
                        asset = new Asset { AssetName = data.Currency, SubAccount = Constants.SubAccountSpot };
                        SubAccounts[Constants.SubAccountSpot].AddAsset(asset);
                    }
                    else
                    {
                        // Retrieve the existing asset from the SpotAccount
                        asset = SubAccounts[Constants.SubAccountSpot].GetAsset(data.Currency);
                    }

                    // Update asset information
                    asset.AssetName = data.Currency;
                    // The balance is rounded to 15 decimal places, with midpoint values rounded
                    // away from zero.
                    asset.Balance = Math.Round(data.Balance, 15, MidpointRounding.AwayFromZero);

                    // Raise an event
                    AssetChanged?.Invoke(this, new AssetChangedResponse { Asset = asset });
                }
                else if (AccountName == Constants.SubAccountCrossMargin && _subscribedToBalanceAndPositionWebsocket)
                {
                    // This branch runs only when the cross-margin name matches and
                    // `_subscribedToBalanceAndPositionWebsocket` is true.
                    Asset? asset;

                    // Check if the asset exists in the cross margin sub-account
                    if (!SubAccounts[Constants.SubAccountMarginCross].ContainsAsset(data.Currency))
                    {
                        // If the asset doesn't exist, create and add it to the cross margin sub-account
                        asset = new Asset { AssetName = data.Currency, SubAccount = Constants.SubAccountMarginCross };
                        SubAccounts[Constants.SubAccountMarginCross].AddAsset(asset);
                    }
                    else
                    {
                        // Retrieve the existing asset from the cross margin sub-account
                        asset = SubAccounts[Constants.SubAccountMarginCross].GetAsset(data.Currency);
                    }

                    // Update asset information
                    asset.AssetName = data.Currency;
                    // Zero-balance margin pushes were already returned above, so this case covers
                    // nonzero margin-type pushes; they set the asset balance to 0. All other
                    // account types store the rounded balance.
                    if (data.AccountType == Constants.AccountTypeMargin)
                    {
                        asset.Balance = 0;

                    }
                    else
                    {
                        asset.Balance = Math.Round((double)data.Balance, 15, MidpointRounding.AwayFromZero);
                    }

                    // Raise an event
                    AssetChanged?.Invoke(this, new AssetChangedResponse { Asset = asset });
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Handles futures account pushes: one `AccountChanged` per account, then one
        /// `AssetChanged` per cross-swap entry.
        /// </summary>
        private void _htxMessages_FutureAccountMessageHandler(HtxFutureAccountUpdateResponse data)
        {
            try
            {
                foreach (var account in data.Data)
                {
                    // `MarginBalance` is reported as realized and `CrossProfitUnreal` as
                    // unrealized. Calling `.Value` on either value when it has none throws, and
                    // the surrounding catch ends processing of the whole message.
                    AccountChanged?.Invoke(this, new AccountChangedResponse { Realized = (double)account.MarginBalance.Value, Unrealized = (double)account.CrossProfitUnreal.Value });

                    // Every entry in `CrossSwap` writes to the asset named by the account's
                    // `MarginAsset`, so the last entry's value wins. For example, entries with 10
                    // and then 5 available leave the balance at 5 after two `AssetChanged` events.
                    foreach (var asset in account.CrossSwap)
                    {
                        Asset? sAsset;

                        // Check if the asset exists in the futures cross sub-account
                        if (!SubAccounts[Constants.SubAccountFutureCross].ContainsAsset(account.MarginAsset))
                        {
                            // A new asset gets its balance, name and sub-account set before it is
                            // added, so it is never stored without a balance.
                            sAsset = new Asset();
                            sAsset.Balance = (double)asset.MarginAvailable.Value;
                            sAsset.AssetName = account.MarginAsset;
                            sAsset.SubAccount = Constants.SubAccountFutureCross;
                            // If the asset doesn't exist, create and add it to the futures cross sub-account
                            SubAccounts[Constants.SubAccountFutureCross].AddAsset(sAsset);
                        }
                        else
                        {
                            // Retrieve the existing asset from the futures cross sub-account
                            sAsset = SubAccounts[Constants.SubAccountFutureCross].GetAsset(account.MarginAsset);
                            // An existing asset is changed in place, so holders of that `Asset`
                            // reference see the new balance before the event is raised.
                            sAsset.Balance = (double)asset.MarginAvailable.Value;

                        }

                        // Raise an event
                        AssetChanged?.Invoke(this, new AssetChangedResponse { Asset = sAsset });
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        #endregion
    }
}
