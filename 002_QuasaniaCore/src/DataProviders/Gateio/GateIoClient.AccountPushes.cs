/*
 * Handles the exchange's account websocket pushes: spot order-book snapshots, spot and
 * price-triggered spot orders, futures and futures auto orders, futures positions and spot
 * balances. Each handler looks up shared state (the per-symbol books in amt, orders in
 * _orderCollection keyed by the client text, positions in _positionCollection keyed by contract,
 * assets in SubAccounts), overwrites it from the push and then raises OrderStatusChanged,
 * AssetChanged or AccountChanged, or runs the depth callbacks. Order handlers only update orders
 * already registered under their text. The remaining methods wrap asynchronous account queries and
 * resubscribe the spot depth channel.
 */
#nullable disable
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.GateIo.Models.Enums;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.GateIo.Websockets.Response;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Core.ViewModels.DataSeries;

namespace Quasania.Core.DataProviders.GateIo
{
    public partial class GateIoClient : CommonClient
    {
        #region Спотовые аккаунты

        #region  orderbook

        /// <summary>
        /// Reads the symbol from Params[3], the full-snapshot flag from Params[0] and the snapshot
        /// JSON from Params[1]. Only pushes whose flag parses to true change the book; other pushes
        /// still create an empty book for an unseen symbol but apply nothing.
        /// </summary>
        private void OnSpotOrderBookUpdate(GateIoLegacyWebSocketResponse<object> a)
        {

            OrderBook snapshot;
            var symbol = a.Params[3].ToString();
            // The new book goes into amt before it is filled, so later pushes for the same symbol
            // update this same instance.
            if(!amt.TryGetValue(symbol, out var snap))
            {
                snapshot = new();
                amt.TryAdd(symbol, snapshot);
            }
            else
            {
                snapshot = snap;
            }
            

            // bool.Parse accepts only "True" or "False" in any letter case and throws on anything
            // else, which leaves the handler before any book work.
            var full = bool.Parse(a.Params[0].ToString());
            
            if(full )
            {

                var spotOrderDepthResponse = (JsonConvert.DeserializeObject<LegacySpotOrderBookSnapshot>(
                    a.Params[1].ToString()));
                // Each level is a pair of strings, [price, amount]. These sorts compare the price
                // strings as text, and First throws on an empty side. The four values feed only
                // the console line that follows.
                var bestBid = spotOrderDepthResponse.Bids.OrderByDescending(l => l[0]).First()[0];
                var bestAsk = spotOrderDepthResponse.Asks.OrderBy(l => l[0]).First()[0];
                var worstBid = spotOrderDepthResponse.Bids.OrderBy(l => l[0]).First()[0];
                var worstAsk = spotOrderDepthResponse.Asks.OrderByDescending(l => l[0]).First()[0];

                Console.WriteLine(
                    $"best bid:{bestBid} best ask: {worstBid} worst bid: {worstAsk} worst ask: {bestAsk}");

                // These sets gather every price this snapshot carries, per side. They are passed
                // to ClearOverflowAsks and ClearOverflowBids after both sides are applied.
                var bidsedited = new HashSet<double>();
                var askshedited = new HashSet<double>();

                // Monitor locks are reentrant, so the inner lock on the same _depthLock below does
                // not block the thread that already holds it.
                lock(_depthLock)
                {
                foreach (var ask in spotOrderDepthResponse.Asks)
                {
                    // low receives the price and high the amount. An empty or unparsable string
                    // leaves the value at 0, so such a level is still applied, at price 0 or
                    // amount 0.
                    double low = 0;
                    double high = 0;
                    if(!string.IsNullOrEmpty(ask[0]))
                    {
                        // NumberStyles.Currency allows thousands separators, so with the invariant
                        // culture "1,234.5" parses to 1234.5.
                        double.TryParse(ask[0], NumberStyles.Currency, CultureInfo.InvariantCulture, out low);
                    }
                    if (!string.IsNullOrEmpty(ask[1]))
                    {
                        double.TryParse(ask[1], NumberStyles.Currency, CultureInfo.InvariantCulture, out high);
                    }

                    snapshot.Update(MarketDataType.Ask, low, high);
                    askshedited.Add(low);

                }

                // Bids go through the same parsing as the asks above, level by level, before
                // either side is trimmed.
                foreach (var bid in spotOrderDepthResponse.Bids)
                {
                    double low = 0;
                    double high = 0;
                    if (!string.IsNullOrEmpty(bid[0]))
                    {
                        double.TryParse(bid[0], NumberStyles.Currency, CultureInfo.InvariantCulture, out low);
                    }
                    if (!string.IsNullOrEmpty(bid[1]))
                    {
                        double.TryParse(bid[1], NumberStyles.Currency, CultureInfo.InvariantCulture, out high);
                    }
                    snapshot.Update(MarketDataType.Bid, low, high);
                    bidsedited.Add(low);
                }

                lock(_depthLock)
                {
                    try
                    {
                        // Trimming runs only after both sides are applied, so each call receives
                        // the complete set of prices from this snapshot.
                        snapshot.ClearOverflowAsks(askshedited);
                        snapshot.ClearOverflowBids(bidsedited);
                        // These extrema are ordered by key and are used only for the console line.
                        // If a side is empty after trimming, First throws, the catch below takes
                        // it, and no callback runs for this push.
                        var maxBidPrice = snapshot.Bids.OrderByDescending(x => x.Key).First().Key;
                        var minAskPrice = snapshot.Asks.OrderBy(x => x.Key).First().Key;
                        var minBidPrice = snapshot.Bids.OrderBy(x => x.Key).First().Key;
                        var maxAskPrice = snapshot.Asks.OrderByDescending(x => x.Key).First().Key;

                        Console.WriteLine(
                            $"maxbid:{maxBidPrice} minBid: {minBidPrice} maxAsk: {maxAskPrice} minAsk: {minAskPrice}");

                        // Every callback for the symbol receives the shared book instance itself,
                        // flagged IsIncrement with Limit 20, and runs while _depthLock is still
                        // held.
                        foreach (var item in _depthSpotCallbacks[symbol])
                        {
                            item?.Invoke(symbol,
                                new OrderBookResult { Snapshot = snapshot, IsIncrement = true, Limit = 20 },
                                null);
                        }
                    }

                    catch (Exception ex)
                    {

                    }
                }
                }

                

            }
        }
        #endregion
        /// <summary>
        /// For each order in the push, updates the matching local order and raises
        /// OrderStatusChanged. Separately, when the text minus its first two characters is a number
        /// equal to some order's RealId, it registers a clone of that order as a new submitted
        /// limit order. A null push or an empty list does nothing.
        /// </summary>
        private void OnSpotOrdersUpdate(GateIoWebSocketResponse<List<SpotOrderResponse>> a)
        {
            if (a != null)
            {
                bool hasValue = a.Result.Any();

                if (hasValue)
                {
                    foreach (var value in a.Result)
                    {
                        // Each item has its own try, so an exception drops only the rest of that
                        // item and the loop goes on to the next.
                        try
                        {
                            var item = value;
                            Order order = null;
                            if (_orderCollection.ContainsKey(item.Text))
                            {
                                order = _orderCollection[item.Text];
                            }

                            if (order != null)
                            {
                                // price is written as FillPrice only on the filled path.
                                // stoppPrice is read before any change, so a Stop order keeps its
                                // current StopPrice further down.
                                double price = item.AvgDealPrice;
                                double stoppPrice = order.StopPrice;
                                // For market buys the reported amount is divided by _lastSpotPrice before it
                                // is stored as quantity; sells and all other order types keep the
                                // amount as sent.
                                if (order.OrderType == OrderType.Market)
                                {
                                    if (order.OrderAction == OrderAction.Buy)
                                    {
                                        // Example: Amount 100 with _lastSpotPrice 25000 gives
                                        // quantity 0.004. Double division by a zero price yields
                                        // infinity, or NaN for 0/0, rather than throwing.
                                        order.Quantity = item.Amount / _lastSpotPrice;
                                    }
                                    else
                                    {
                                        order.Quantity = item.Amount;
                                    }
                                }
                                else
                                {
                                    order.Quantity = item.Amount;
                                }
                                // The state is derived from FinishAs alone, and the branch below
                                // depends on it.
                                order.OrderState = GetOrderStatus(item.FinishAs);
                                order.AccountType = AccountType.Cash;
                                order.RealId = item.Id;
                                if (order.OrderState == OrderState.Filled)
                                {
                                    // UpdateTime is read as Unix seconds. DateTimeOffset.DateTime
                                    // returns the UTC clock time with an unspecified Kind.
                                    order.OrderFillDate = DateTimeOffset.FromUnixTimeSeconds(item.UpdateTime).DateTime;
                                    order.FillPrice = price;

                                }
                                else
                                {
                                    // Orders that are not filled get their prices refreshed by
                                    // type. Limit takes item.Price, StopLimit takes item.Price for
                                    // both limit and stop, and Stop keeps the value saved in
                                    // stoppPrice.
                                    if (order.OrderType == OrderType.Limit)
                                    {
                                        order.LimitPrice = item.Price;
                                    }

                                    if (order.OrderType == OrderType.StopLimit)
                                    {
                                        order.LimitPrice = item.Price;
                                        order.StopPrice = item.Price;
                                    }

                                    if (order.OrderType == OrderType.Stop)
                                    {
                                        order.StopPrice = stoppPrice;
                                    }
                                }

                                // Invoke is called without a null check. With no subscriber it
                                // throws, the item's catch takes it, and the clone step below is
                                // skipped for that item.
                                OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse {Order = order});
                            }

                            // Substring(2) drops the first two characters, so a text like "ab42"
                            // yields 42. A text shorter than two characters throws and the catch
                            // takes it.
                            if (long.TryParse(item.Text.Substring(2), out var v) 
                                   && _orderCollection.Values.Any(x => x.RealId == v))
                            {
                                var order1 = _orderCollection.Values.FirstOrDefault(x => x.RealId == v);

                                if (order1 != null)
                                {
                                    // The clone is keyed by the pushed text and typed as a
                                    // submitted Limit order with no stop price. Its RealId is the
                                    // number parsed from the text and its limit price is the
                                    // pushed price.
                                    var order2 = order1.Clone() as Order;
                                    if (order2 != null)
                                    {
                                        order2.RealId = long.Parse(item.Text.Substring(2));
                                        order2.OrderType = OrderType.Limit;
                                        order2.StopPrice = 0;
                                        order2.Guid = item.Text;
                                        order2.OrderState = OrderState.Submitted;
                                        order2.LimitPrice = item.Price;
                                        _orderCollection.Add(order2.Guid, order2);
                                        OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse { Order = order2 });
                                    }

                                }
                                
                                
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles one price-triggered spot order per push rather than a list. It matches the order
        /// by Result.Text and updates quantity, state, id and prices the same way as the plain spot
        /// handler, except for the differences noted below.
        /// </summary>
        private void OnSpotPriceOrdersUpdate(GateIoWebSocketResponse<SpotPriceTriggeredOrderResponseWs> a)
        {
            Console.WriteLine("on conditional ws answer");
            if (a != null)
            {
                if (a.Result != null)
                {
                    try
                    {
                        Order order = null;
                        if (_orderCollection.ContainsKey(a.Result.Text))
                        {
                            order = _orderCollection[a.Result.Text];
                        }

                        if (order != null)
                        {
                            double price = 0;
                            double stoppPrice = 0;
                            // Both branches assign Amount, so quantity does not depend on the
                            // order type here.
                            if (order.OrderType == OrderType.Market)
                            {
                                // A market conditional order takes its quantity from the reported
                                // amount.
                                order.Quantity = a.Result.Amount;
                            }
                            else
                            {
                                order.Quantity = a.Result.Amount;
                            }
                            // The state comes from the Reason field through
                            // GetConditionalOrderStatus, not from FinishAs.
                            order.OrderState = GetConditionalOrderStatus(a.Result);
                            order.AccountType = AccountType.Cash;
                            order.RealId = a.Result.Id;
                            if (order.OrderState == OrderState.Filled)
                            {
                                // FillTime is read as Unix milliseconds, whereas the other
                                // handlers in this file read seconds.
                                order.OrderFillDate = DateTimeOffset.FromUnixTimeMilliseconds(a.Result.FillTime).DateTime;
                                order.FillPrice = stoppPrice;

                            }
                            else
                            {
                                if (order.OrderType == OrderType.Limit)
                                {
                                    // Price is nullable here, and GetValueOrDefault turns a
                                    // missing price into 0.
                                    order.LimitPrice = a.Result.Price.GetValueOrDefault();
                                }

                                if (order.OrderType == OrderType.StopLimit)
                                {
                                    order.LimitPrice = a.Result.Price.GetValueOrDefault();
                                    // Unlike the list handlers, StopLimit and Stop take the pushed
                                    // TriggerPrice as their stop price.
                                    order.StopPrice = a.Result.TriggerPrice;
                                }

                                if (order.OrderType == OrderType.Stop)
                                {
                                    order.StopPrice = a.Result.TriggerPrice;
                                }
                            }

                            OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse { Order = order });
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }
        /// <summary>
        /// Maps only two exact, case-sensitive Reason strings. Any other value, including null,
        /// gives Submitted.
        /// </summary>
        private OrderState GetConditionalOrderStatus(SpotPriceTriggeredOrderResponseWs result)
        {
            if (result.Reason == "trader_not_enough")
            {
                return OrderState.Filled;
            }

            if (result.Reason == "cancelled_by_user")
            {
                return OrderState.Cancelled;
            }
            return  OrderState.Submitted;
        }

        #endregion

        #region Фьючерсные аккаунты


        /// <summary>
        /// Updates futures orders matched by text. Direction is taken from the sign of Size and
        /// overrides the stored action. State comes from Status together with FinishAs, and fill
        /// data is written only on the filled path.
        /// </summary>
        private void OnFuturesOrdersUpdate(GateIoWebSocketResponse<List<FutureOrderResponse>> a)
        {
            if (a != null)
            {
                bool hasValue = a.Result.Any();

                if (hasValue)
                {
                    foreach (var value in a.Result)
                    {
                        try
                        {
                            var item = value;
                            Order order = null;
                            if (_orderCollection.ContainsKey(item.Text))
                            {
                                order = _orderCollection[item.Text];
                            }

                            if (order != null)
                            {
                                double price = item.FillPrice;
                                double stoppPrice = order.StopPrice;

                                // A Size of zero counts as Sell. Example: Size -3 sets Sell, and
                                // the market branch below stores quantity 3.
                                order.OrderAction = value.Size > 0? OrderAction.Buy : OrderAction.Sell;
                                if (order.OrderType == OrderType.Market)
                                {
                                    if (order.OrderAction == OrderAction.Buy)
                                    {
                                        order.Quantity = item.Size;
                                    }
                                    else
                                    {
                                        order.Quantity = item.Size * -1;
                                    }
                                }
                                else
                                {
                                    // Non-market orders store the absolute size. Market sells
                                    // negate the signed size, so their quantity is not negative
                                    // either.
                                    order.Quantity = item.Size > 0 ? item.Size : item.Size * -1;
                                }
                                // Status and FinishAs together decide the state, and this choice
                                // selects the branch below.
                                order.OrderState = GetFutureOrderStatus(item.Status, item.FinishAs);
                                order.AccountType = AccountType.Cash;
                                order.RealId = item.Id;
                                if (order.OrderState == OrderState.Filled)
                                {
                                    // FinishTime is read as Unix seconds, and the fill price comes
                                    // from the pushed FillPrice.
                                    order.OrderFillDate = DateTimeOffset.FromUnixTimeSeconds(item.FinishTime).DateTime;
                                    order.FillPrice = price;

                                }
                                else
                                {
                                    if (order.OrderType == OrderType.Limit)
                                    {
                                        order.LimitPrice = item.Price;
                                    }

                                    // StopLimit orders take the pushed Price for both the limit
                                    // and the stop price. Stop orders keep the StopPrice saved
                                    // before the update.
                                    if (order.OrderType == OrderType.StopLimit)
                                    {
                                        order.LimitPrice = item.Price;
                                        order.StopPrice = item.Price;
                                    }

                                    if (order.OrderType == OrderType.Stop)
                                    {
                                        order.StopPrice = stoppPrice;
                                    }
                                }

                                OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse { Order = order });
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }
            }
        }


        /// <summary>
        /// Handles futures auto orders. It matches the order by the text of the Initial part and
        /// keeps the stored OrderAction, so the sign handling below depends on that stored action
        /// rather than on the pushed size.
        /// </summary>
        private void OnFuturesAutoOrdersUpdate(GateIoWebSocketResponse<List<FuturesAutoOrderResponse>> a)
        {
            if (a != null)
            {
                bool hasValue = a.Result.Any();

                if (hasValue)
                {
                    foreach (var value in a.Result)
                    {
                        try
                        {
                            var item = value;
                            Order order = null;
                            if (_orderCollection.ContainsKey(item.Initial.Text))
                            {
                                order = _orderCollection[item.Initial.Text];
                            }

                            if (order != null)
                            {
                                double price = 0;

                                // Market, Stop and StopLimit orders copy Initial.Size for Buy and
                                // negate it for Sell. A Stop or StopLimit with any other action
                                // keeps its old quantity. All remaining types store the absolute
                                // size.
                                if (order.OrderType == OrderType.Market)
                                {
                                    if (order.OrderAction == OrderAction.Buy)
                                    {
                                        order.Quantity = item.Initial.Size;
                                    }
                                    else
                                    {
                                        order.Quantity = item.Initial.Size * -1;
                                    }
                                }
                                else if (order.OrderType == OrderType.Stop || order.OrderType == OrderType.StopLimit)
                                {
                                    if (order.OrderAction == OrderAction.Buy)
                                    {
                                        order.Quantity = item.Initial.Size; ;
                                    }
                                    else if (order.OrderAction == OrderAction.Sell)
                                    {
                                        order.Quantity = item.Initial.Size * -1;
                                    }
                                }
                                else
                                {
                                    order.Quantity = Math.Abs(item.Initial.Size);
                                }

                                // The state comes from Status and FinishAs, and it decides whether
                                // fill data or prices are written below.
                                order.OrderState = GetFuturesAutoOrderStatus(item.Status, item.FinishAs);
                                order.AccountType = AccountType.Cash;
                                order.RealId = item.Id;
                                if (order.OrderState == OrderState.Filled)
                                {
                                    // FinishTime is read as Unix seconds here.
                                    order.OrderFillDate = DateTimeOffset.FromUnixTimeSeconds(item.FinishTime).DateTime;
                                    order.FillPrice = price;

                                }
                                else
                                {
                                    if (order.OrderType == OrderType.Limit)
                                    {
                                        order.LimitPrice = item.Initial.Price;
                                    }

                                    if (order.OrderType == OrderType.StopLimit)
                                    {
                                        order.LimitPrice = item.Initial.Price;
                                        order.StopPrice = item.Initial.Price;
                                    }

                                    if (order.OrderType == OrderType.Stop)
                                    {
                                        // Stop orders take their stop from the Trigger part.
                                        // StopLimit orders above use Initial.Price for both
                                        // prices.
                                        order.StopPrice = item.Trigger.Price;
                                    }
                                }

                                OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse { Order = order });
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps _positionCollection in step with pushed futures positions, keyed by contract. It
        /// resolves each position's instrument, then subscribes to or unsubscribes from the live
        /// feed depending on whether an entry price is present.
        /// </summary>
        private void OnFuturesPositionsUpdate(GateIoWebSocketResponse<List<FuturePositionsResponseItem>> a)
        {
            if (a != null)
            {
                bool hasValue = a.Result.Any();

                if (hasValue)
                {
                    foreach (var value in a.Result)
                    {
                        try
                        {   
                            var item = value;
                            Position position = null;
                            // A contract not seen before is registered only if it has a nonzero
                            // entry price. Known contracts are updated even when their entry price
                            // drops to 0.
                            if (!_positionCollection.ContainsKey(item.Contract))
                            {
                                if(item.EntryPrice == 0)
                                {
                                    continue;
                                }
                                position = new Position();
                                _positionCollection.Add(item.Contract, position);
                            }
                            else
                            {
                                position = _positionCollection[item.Contract];
                            }
                            // The sign of Size gives the side, with zero counting as Short, and
                            // the stored quantity is its absolute value. Example: Size -5 gives
                            // Short with quantity 5.
                            position.Quantity = item.Size;
                            position.MarketPosition = item.Size > 0 ? MarketPosition.Long : MarketPosition.Short;
                            position.Quantity = Math.Abs(position.Quantity);

                            // .Result blocks this thread until the lookup completes. A failure
                            // surfaces as an AggregateException and is taken by the item's catch.
                            var asset = GetNativeInstrument(item.Contract, Constants.FUTURE).Result;

                            position.Instrument = asset;
                            position.Price = item.EntryPrice;

                            position.AverageEntryPrice = item.EntryPrice;



                            // When the native lookup returns null, TryCreateInstrument is tried
                            // next. If that also returns null, the position is logged and its
                            // live-data step is skipped.
                            if (position.Instrument == null)
                            {
                                position.Instrument = TryCreateInstrument(item.Contract, Constants.FUTURE).Result;
                                if (position.Instrument == null)
                                {
                                    LogController.Print($"Position instrument {item.Contract} is not found. Contract was sent by the server", true);
                                    continue;
                                }
                            }

                            if (position.Instrument != null)
                            {
                                // An entry price of 0 unsubscribes the instrument's one-step live
                                // series and zeroes Unrealized. Any other entry price subscribes
                                // it with UpdateLive, so each push with a price renews the
                                // subscription.
                                if (position.AverageEntryPrice == 0)
                                {
                                    var request = new DataSeriesParamsEmpty
                                    {
                                        DataSeriesType = DataSeriesType.Live,
                                        DataSeriesValue = 1,
                                        Instrument = position.Instrument
                                    };

                                    UnSubscribeFromLive(GetLiveDataRequest(request), UpdateLive);
                                    position.Unrealized = 0;
                                }
                                else
                                {
                                    var request = new DataSeriesParamsEmpty
                                    {
                                        DataSeriesType = DataSeriesType.Live,
                                        DataSeriesValue = 1,
                                        Instrument = position.Instrument
                                    };

                                    SubscribeToLive(GetLiveDataRequest(request), UpdateLive);
                                }
                            }

                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {

                            });
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }
            }
        }
        #endregion

        #region Спотовые аккаунты


        /// <summary>
        /// The balances are kept in the Spot sub-account, which the Account tab lists. Zero
        /// balances for unknown currencies are skipped. A known currency that drops to zero is
        /// still updated and reported.
        /// </summary>
        private void OnSpotBalancesUpdate(GateIoWebSocketResponse<List<SpotBalanceResponse>> a)
        {
            // Only Available is stored as the balance, and each asset change is reported
            // separately through AssetChanged.
            if (a != null)
            {
                bool hasValue = a.Result.Any();

                if (hasValue)
                {
                    foreach (var value in a.Result)
                    {
                        try
                        {
                            var item = value;
                            Asset order = null;
                            // Assets are looked up by currency name in the Spot sub-account. The
                            // variable named order holds an Asset.
                            if (!SubAccounts[AccountTypes.Spot].ContainsAsset(item.Currency))
                            {
                                if (item.Available == 0)
                                {
                                    continue;
                                }
                                order = new Asset { AssetName = item.Currency, SubAccount = AccountTypes.Spot };
                                SubAccounts[AccountTypes.Spot].AddAsset(order);
                            }
                            else
                            {
                                order = SubAccounts[AccountTypes.Spot].GetAsset(item.Currency);
                            }

                            order.AssetName = item.Currency;
                            order.Balance = item.Available;


                            // The null-conditional call makes this a no-op when nobody is
                            // subscribed.
                            AssetChanged?.Invoke(this, new AssetChangedResponse { Asset = order });
                        }
                        catch (Exception ex)
                        {

                        }
                    }


                    // Both figures stay 0, so after each non-empty push AccountChanged fires once,
                    // after all items, carrying zeros.
                    double realized = 0;
                    double unrealized = 0;



                    AccountChanged?.Invoke(this, new AccountChangedResponse { Realized = realized, Unrealized = unrealized });
                }

            }
        }

        /// <summary>
        /// Awaits GetSpotAssetsAsync and returns its list unchanged.
        /// </summary>
        public async Task<List<AccountCurrencyModel>> GetSpotAssets()
        {
            var spotBalances = await GetSpotAssetsAsync();

            return spotBalances;
        }

        #endregion

    
        /// <summary>
        /// Awaits GetFuturesBalanceInformation and returns its result unchanged.
        /// </summary>
        public async Task<FuturesBalanceInformation> GetFuturesAssets()
        {
            var futureAsset = await GetFuturesBalanceInformation();
            return futureAsset;
        }

        /// <summary>
        /// Awaits GetMarginAssetsAsync and returns its result typed as object.
        /// </summary>
        public async Task<object> GetMarginAssets()
        {
            var marginAssets = await GetMarginAssetsAsync();
            return marginAssets;
        }


        #region depth
        /// <summary>
        /// Looks up the stored subscription for symbol a and unsubscribes the depth channel with
        /// [a, b, "1000ms"]. After a 50 ms blocking pause it subscribes again with [a, "20ms"]. The
        /// indexer requires that a subscription for a already exists.
        /// </summary>
        private void ResubscribeSpotOrderBook(string a, int b)
        {
            var rr = _depthSpotSubscriptions[a];
            _disposableWebSocketClient.UnSubscribe(rr, GateIoChannels.spot_order_book_update, new List<string> { a, b.ToString(), "1000ms" });
            System.Threading.Thread.Sleep(50);
            _disposableWebSocketClient.Subscribe(rr, GateIoChannels.spot_order_book_update, new List<string> { a, "20ms" }, false, false);
        }
        #endregion
        /// <summary>
        /// Awaits the margin query and discards its result, so only the call's own effects remain.
        /// </summary>
        private async Task LoadMarginAccountsAsync()
        {
            var model = await GetMarginAssetsAsync();
        }

        /// <summary>
        /// Awaits GetSpotOrdersAsync and discards the list it returns.
        /// </summary>
        private async Task LoadSpotOrdersAsync()
        {
            var rrr = await GetSpotOrdersAsync();
        }

        /// <summary>
        /// Returns the open spot orders from GetSpotOpenedOrdersAsync unchanged.
        /// </summary>
        private async Task<List<GetSpotOrdersResponse>> GetSpotOrdersAsync()
        {
            var orderd = await GetSpotOpenedOrdersAsync();
            return orderd;
        }
    }
}
