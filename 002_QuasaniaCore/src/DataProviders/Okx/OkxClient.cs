/*
 * Keeps a client for one exchange in step with its socket streams and posts new orders to its REST
 * endpoints. The constructor creates the request client and the sub-accounts, then assigns the
 * handlers of this class to a message router. From there, order and amend messages update tracked
 * orders by client order id and raise OrderStatusChanged. Account messages update the assets of
 * the "GLOBAL" sub-account. Depth messages write price levels into DictAskPrices and
 * DictBidPrices, which every instrument shares, and then push the resulting book to the depth
 * callbacks. Trade messages become one-tick candles that are handed to callbacks on the UI
 * dispatcher.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Okx.Enums;
using Quasania.Core.DataProviders.Okx.Models.Request;
using Quasania.Core.DataProviders.Okx.Models.Response;
using Quasania.Core.DataProviders.Okx.Models.WebSockets;
using Quasania.Core.DataProviders.Okx.WebSockets;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Core.ViewModels;
using System.Windows;

namespace Quasania.Core.DataProviders.Okx;

public partial class OkxClient : CommonClient
{
    /// <summary>
    /// Third credential beside ApiKey and SecretKey; it is read back through Passphrase.
    /// </summary>
    private string _passphrase;

    private DisposableOkxWebSocketClient _webSocketClient;

    /// <summary>
    /// Router whose handler delegates are assigned in the constructor, so each socket message kind
    /// reaches one method of this client.
    /// </summary>
    private UserDataWebSocketMessages _userDataMessages;

    private Guid _connectionId;

    public string ApiKey => _apiKey;

    public string SecretKey => _secretKey;

    public string Passphrase => _passphrase;

    /// <summary>
    /// Keyed by the callback delegate itself, so one delegate can be held only once, mapped to the
    /// request it came with.
    /// </summary>
    private readonly ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest>
        _depthCallbacks = new ConcurrentDictionary<Action<string, OrderBookResult, int?>, IRequest>();

    /// <summary>
    /// Books are kept apart per market type and keyed by instrument id; DepthMessageHandler creates
    /// an entry on the first message for an instrument.
    /// </summary>
    private readonly ConcurrentDictionary<string, OrderBook> _futureOrderBooks = new();
    private readonly ConcurrentDictionary<string, OrderBook> _spotOrderBooks = new();

    /// <summary>
    /// Plain dictionaries keyed by price alone, shared by every instrument and written by
    /// UpdatePriceLevel; a level is found only when a later message gives exactly the same double
    /// value.
    /// </summary>
    public Dictionary<double, PriceLevel> DictAskPrices = new();
    public Dictionary<double, PriceLevel> DictBidPrices = new();

    /// <summary>
    /// Held while trade candles are queued to the dispatcher; it covers the queuing only, not the
    /// callbacks that later run on the UI thread.
    /// </summary>
    private readonly object _tradeLock = new object();

    /// <summary>
    /// The id of the algo-orders socket opened at login.
    /// </summary>
    private Guid _algoOrderGuid;




    /// <summary>
    /// Builds the client with three fixed sub-accounts. The balances (REST and socket) are kept
    /// under the literal key "GLOBAL", so that key must stay in step with the handlers.
    /// </summary>
    public OkxClient(ClientConfiguration? configuration = null)
    {

        // Created first because SetRecWindow below is called on it.
        _requestClient = new RequestClient();

        SubAccounts = new Dictionary<string, SubAccount>
        {
            { "usdt", new SubAccount() { Name = "usdt" } },
            { "usdc", new SubAccount() { Name = "usdc" } },
            { "GLOBAL", new SubAccount() { Name = "GLOBAL" } }
        };
        // The quantity units offered for orders: base currency or quote currency.
        QntTypes = new List<QntType> { QntType.BaseCurrency, QntType.QuoteCurrency };

        _recWindow = 60000;
        // nameof passes the literal name "_recWindow" together with the 60000 value.
        _requestClient.SetRecWindow(nameof(_recWindow), _recWindow);

        _userDataMessages = new UserDataWebSocketMessages();

        // The order and amend handlers apply the same field mapping, so a change to one should be
        // mirrored in the other.
        _userDataMessages.DepthMessageHandler = DepthMessageHandler;
        _userDataMessages.OrdersMessageHandler = OrdersMessageHandler;
        _userDataMessages.PositionMessageHandler = OkxMessage_PositionProcess;
        _userDataMessages.AccountMessageHandler = AccountMessageHandler;
        _userDataMessages.AmendOrderMessageHandler = AmendOrderMessageHandler;



        // Without a configuration, Configure is not called and the client keeps the defaults set
        // above.
        if (configuration != null)
        {
            Configure(configuration);
        }
    }

    /// <summary>
    /// For each order in the message, finds the local order by client order id, overwrites its
    /// fields from the message and raises OrderStatusChanged. Orders without a client id, or with
    /// one that is not tracked, are skipped.
    /// </summary>
    private async void OrdersMessageHandler(OkxOrderResponse? response)
    {
        if (response?.Data == null || response.Data.Count == 0)
        {
            return;
        }

        foreach (OkxOrderData order in response.Data)
        {
            // A failure on one order is swallowed, and the loop goes on with the next order of the
            // message.
            try
            {
                string? clientOrderId = order.ClientOrderId;
                if (string.IsNullOrEmpty(clientOrderId))
                {
                    continue;
                }

                // Only orders already in _orderCollection are updated, and the message never adds
                // new entries.
                if (!_orderCollection.TryGetValue(clientOrderId, out var localOrder) || localOrder is null)
                {
                    continue;
                }

                // Absent fields keep the local value. Sid prefers OrderId, then AlgoId, then the
                // current Sid, so an algo order with no OrderId takes its AlgoId.
                localOrder.Quantity = order.Size ?? localOrder.Quantity;
                localOrder.OrderState = GetOrderState(order.State);
                localOrder.OrderAction = GetOrderAction(order.Side);
                localOrder.OrderFillDate = order.UpdateTime;
                localOrder.Sid = order.OrderId ?? order.AlgoId ?? localOrder.Sid;

                if (!string.IsNullOrEmpty(order.OrderType))
                {
                    // Lower-casing lets "Limit" and "limit" match alike; any other type string
                    // leaves OrderType unchanged.
                    switch (order.OrderType.ToLowerInvariant())
                    {
                        case "limit":
                            localOrder.OrderType = OrderType.Limit;
                            localOrder.LimitPrice = order.Price ?? localOrder.LimitPrice;
                            break;
                        case "market":
                            localOrder.OrderType = OrderType.Market;
                            break;
                        case "conditional":
                            // A trigger price with a limit price gives StopLimit, and a trigger
                            // alone gives StopMarket. For example, trigger 95 with price 94 sets
                            // StopPrice 95 and LimitPrice 94, while trigger 95 alone sets only
                            // StopPrice 95. With no trigger, the order keeps its earlier type.
                            if (order.StopLossTriggerPrice.HasValue && order.StopLossPrice.HasValue)
                            {
                                localOrder.OrderType = OrderType.StopLimit;
                                localOrder.StopPrice = order.StopLossTriggerPrice.Value;
                                localOrder.LimitPrice = order.StopLossPrice.Value;

                            }
                            else if (order.StopLossTriggerPrice.HasValue)
                            {
                                localOrder.OrderType = OrderType.StopMarket;
                                localOrder.StopPrice = order.StopLossTriggerPrice.Value;
                            }
                            break;
                    }
                }
                if (order.FillPrice.HasValue)
                {
                    localOrder.FillPrice = order.FillPrice.Value;
                }

                // Raised for every matched order, even when no field changed value.
                OrderStatusChanged?.Invoke(this,
                    new OrderStatusChangedResponse
                    {
                        Order = localOrder
                    });
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Updates the "GLOBAL" sub-account from the account message, raising AssetChanged for each
    /// asset written and then a single AccountChanged.
    /// </summary>
    private void AccountMessageHandler(OkxAccountResponse response)
    {
        if (response == null || response.Data == null || response.Data.Count == 0)
        {
            return;
        }

        // Only the first account entry of the message is read.
        OkxAccountData account = response.Data.FirstOrDefault();

        if (account == null)
        {
            return;
        }

        foreach (OkxAccountDetail detail in account.Details)
        {
            try
            {
                Asset asset;
                if (!SubAccounts["GLOBAL"].ContainsAsset(detail.Currency))
                {
                    // A currency not yet tracked is only added once it has a non-zero available
                    // balance; the other currencies of the message are still read.
                    if (detail.AvailableBalance == 0) continue;

                    asset = new Asset()
                    {
                        AssetName = detail.Currency,
                        SubAccount = "GLOBAL"
                    };
                    SubAccounts["GLOBAL"].AddAsset(asset);
                }
                else
                {
                    // A tracked currency is updated even when its balance is zero, so it stays
                    // listed with a zero balance rather than being removed.
                    asset = SubAccounts["GLOBAL"].GetAsset(detail.Currency);
                }

                asset.AssetName = detail.Currency;
                // Balance takes the available balance of the detail.
                asset.Balance = detail.AvailableBalance;

                AssetChanged?.Invoke(this, new AssetChangedResponse
                {
                    Asset = asset
                });
            }
            catch (Exception)
            {
            }
        }

        // Invoke AccountChanged event
        AccountChanged?.Invoke(this, new AccountChangedResponse
        {
            Realized = account.TotalEquity,
            Unrealized = account.UnrealizedPnl
        });
    }

    /// <summary>
    /// Keeps a local order book per instrument and pushes it to the registered depth callbacks.
    /// Futures (swap) messages use the futures books and callbacks. Every other market type uses the spot
    /// ones.
    /// </summary>
    private void DepthMessageHandler(OkxDepthResponse? response)
    {
        if (response == null)
        {
            return;
        }

        ConcurrentDictionary<string, OrderBook> orderBookCollection;
        List<Action<string, OrderBookResult, int?>> callbacks;

        // Only Futures is matched here, so every other market type falls through to the spot books
        // and callbacks.
        if (response.Arg.MarketType == MarketType.Futures)
        {
            orderBookCollection = _futureOrderBooks;
            callbacks = _depthFuturesCallbacks[response.Arg.InstrumentId];
        }
        else
        {
            orderBookCollection = _spotOrderBooks;
            callbacks = _depthSpotCallbacks[response.Arg.InstrumentId];
        }

        // The first message for an instrument creates its book with the levels that the
        // connection declares.
        if (!orderBookCollection.ContainsKey(response.Arg.InstrumentId))
        {
            OrderBook orderBook = new OrderBook { Levels = ((ConnectionBase)Session.Instance.GetConnection(ConnectionId)).Levels };
            orderBookCollection.TryAdd(response.Arg.InstrumentId, orderBook);
        }
        // Read back from the collection rather than kept from the branch above, so that if TryAdd
        // lost to another add, the stored book is the one used.
        var localOrderBook = orderBookCollection[response.Arg.InstrumentId];



        // Any action other than "snapshot" is handled as an incremental update.
        if (response.Action == "snapshot")
        {
            // Only the first data entry of a snapshot is read.
            var data = response.Data.FirstOrDefault();
            // Levels are written into the client-wide DictAskPrices and DictBidPrices, keyed by
            // price alone, not into a per-instrument store. A snapshot replaces what they and the
            // book held before it, such as the levels of a book from before a reconnect.
            DictAskPrices.Clear();
            DictBidPrices.Clear();
            localOrderBook.Clear();
            foreach (OkxOrderBookLevel bestAsk in data.Asks)
            {
                UpdatePriceLevel(bestAsk, true);
            }

            foreach (OkxOrderBookLevel bestBid in data.Bids)
            {
                UpdatePriceLevel(bestBid, false);
            }

            // The rebuilt book is sent with IsNewBook set, while updates carry IsIncrement
            // instead.
            var snapShotBook = ApplySnapshot(localOrderBook);
            var result = new OrderBookResult
            {
                Snapshot = snapShotBook,
                IsNewBook = true,
            };

            // The try wraps the whole loop, so an exception in one callback skips the remaining
            // callbacks for this message and is not rethrown.
            lock (_depthLock)
            {
                try
                {
                    foreach (var callback in callbacks)
                    {
                        callback?.Invoke(response.Arg.InstrumentId, result, null);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        else // We have updates
        {
            // Generate Update
            var data = response.Data.FirstOrDefault();
            // An update with no data entry changes nothing and calls no callback.
            if (data != null)
            {

                // Levels are applied before the lock is taken, so the shared price dictionaries
                // are written outside _depthLock.
                foreach (OkxOrderBookLevel bestAsk in data.Asks)
                {
                    UpdatePriceLevel(bestAsk, true);
                }

                foreach (OkxOrderBookLevel bestBid in data.Bids)
                {
                    UpdatePriceLevel(bestBid, false);
                }

                lock (_depthLock)
                {
                    try
                    {
                        foreach (var callback in callbacks)
                        {
                            // ApplyUpdate runs once per callback inside the loop, so each callback
                            // gets its own result, and with no callbacks it does not run at all.
                            var snapShotBook = ApplyUpdate(localOrderBook);
                            OrderBookResult result = new OrderBookResult
                            {
                                Snapshot = snapShotBook,
                                IsIncrement = true,
                            };

                            callback?.Invoke(response.Arg.InstrumentId, result, null);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }


    /// <summary>
    /// Turns each trade into a candle whose open, high, low and close all equal the trade price and
    /// whose volume is the trade size, with the time in local time. For example, a trade of 0.5 at
    /// 100 gives 100/100/100/100 with volume 0.5. Every callback is queued on the UI dispatcher
    /// with the same list.
    /// </summary>
    private void SendTradePacketsInFuture(OkxTradeResponse response, List<Action<string, IEnumerable<ICandle>>> callbacks, string symbol)
    {
        var candles = new List<Candle>();
        foreach (OkxTradeData trade in response.Data)
        {
            candles.Add(new Candle(trade.Time.ToLocalTime(), (double)trade.Price, (double)trade.Price, (double)trade.Price, (double)trade.Price, (double)trade.Size, true, false, false));
        }

        lock (_tradeLock)
        {
            foreach (var callback in callbacks)
            {
                // BeginInvoke returns without waiting, so the callbacks run later on the UI
                // thread, after the lock is released.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => callback?.Invoke(symbol, candles)));
            }
        }

    }

    /// <summary>
    /// Applies an amend message to tracked orders with the same mapping as OrdersMessageHandler,
    /// raising OrderStatusChanged for each order matched.
    /// </summary>
    private void AmendOrderMessageHandler(OkxOrderResponse? response)
    {
        if (response?.Data == null || response.Data.Count == 0)
        {
            return;
        }

        foreach (OkxOrderData order in response.Data)
        {
            try
            {
                string? clientOrderId = order.ClientOrderId;
                if (string.IsNullOrEmpty(clientOrderId))
                {
                    continue;
                }

                if (!_orderCollection.TryGetValue(clientOrderId, out var localOrder) || localOrder is null)
                {
                    continue;
                }

                localOrder.Quantity = order.Size ?? localOrder.Quantity;
                localOrder.OrderState = GetOrderState(order.State);
                localOrder.OrderAction = GetOrderAction(order.Side);
                localOrder.OrderFillDate = order.UpdateTime;
                localOrder.Sid = order.OrderId ?? order.AlgoId ?? localOrder.Sid;

                if (!string.IsNullOrEmpty(order.OrderType))
                {
                    switch (order.OrderType.ToLowerInvariant())
                    {
                        case "limit":
                            localOrder.OrderType = OrderType.Limit;
                            localOrder.LimitPrice = order.Price ?? localOrder.LimitPrice;
                            break;
                        case "market":
                            localOrder.OrderType = OrderType.Market;
                            break;
                        case "conditional":
                            if (order.StopLossTriggerPrice.HasValue && order.StopLossPrice.HasValue)
                            {
                                localOrder.OrderType = OrderType.StopLimit;
                                localOrder.StopPrice = order.StopLossTriggerPrice.Value;
                                localOrder.LimitPrice = order.StopLossPrice.Value;

                            }
                            else if (order.StopLossTriggerPrice.HasValue)
                            {
                                localOrder.OrderType = OrderType.StopMarket;
                                localOrder.StopPrice = order.StopLossTriggerPrice.Value;
                            }
                            break;
                    }
                }
                if (order.FillPrice.HasValue)
                {
                    localOrder.FillPrice = order.FillPrice.Value;
                }

                OrderStatusChanged?.Invoke(this,
                    new OrderStatusChangedResponse
                    {
                        Order = localOrder
                    });
            }
            catch (Exception)
            {
            }
        }
    }


    /// <summary>
    /// Serializes the request as JSON and leaves out null properties, so unset optional fields are
    /// absent from the body. The POST to the order endpoint returns its task without awaiting it.
    /// </summary>
    public Task<BaseCollectionResponse<OkxOrderOperationResult>> CreateOrder(OkxOrderOperationRequest request)
    {
        var content = new StringContent(JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json");

        return _apiProcessor.ProcessPostRequest<BaseCollectionResponse<OkxOrderOperationResult>>(OkxEndpoints.Account.CreateOrder(), content: content);
    }

    /// <summary>
    /// Same body as CreateOrder, but posted to the algo-order endpoint.
    /// </summary>
    public Task<BaseCollectionResponse<OkxOrderOperationResult>> CreateAlgoOrder(OkxOrderOperationRequest request)
    {
        var content = new StringContent(JsonConvert.SerializeObject(request, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json");

        return _apiProcessor.ProcessPostRequest<BaseCollectionResponse<OkxOrderOperationResult>>(OkxEndpoints.Account.CreateAlgoOrder(), content: content);
    }

    /// <summary>
    /// Applies one level to the shared dictionaries. A size of 0 removes the price, and a missing
    /// price makes that a no-op. Any other size is assigned on the level already stored, or adds a
    /// new level stamped with DateTime.UtcNow. For example, an ask at 101 with size 2 is added, a
    /// later 101 with size 3 sets its size to 3, and 101 with size 0 removes it.
    /// </summary>
    private void UpdatePriceLevel(OkxOrderBookLevel level, bool isAsk)
    {
        if (level.Size == 0)
        {
            if (isAsk)
            {
                DictAskPrices.Remove(level.Price);
            }
            else
            {
                DictBidPrices.Remove(level.Price);
            }
        }
        else
        {
            if (isAsk)
            {
                if (DictAskPrices.TryGetValue(level.Price, out PriceLevel existingLevel))
                {
                    existingLevel.Size = level.Size;
                }
                else
                {
                    DictAskPrices.Add(level.Price, new(level.Price, level.Size, DateTime.UtcNow));
                }
            }
            else
            {
                if (DictBidPrices.TryGetValue(level.Price, out PriceLevel existingLevel))
                {
                    existingLevel.Size = level.Size;
                }
                else
                {
                    DictBidPrices.Add(level.Price, new(level.Price, level.Size, DateTime.UtcNow));
                }
            }
        }
    }

}
