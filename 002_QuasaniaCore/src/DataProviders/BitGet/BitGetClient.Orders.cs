/*
 * Keeps the client's order book in step with BitGet. It replaces a live order by cancelling it and
 * resubmitting a copy under a new id. It resets the order and position collections and opens the
 * user-data socket, and it turns futures, futures plan, spot, spot margin and spot plan records
 * into Order objects. The five record handlers share one pattern: drop records with no client id,
 * find or create the instrument, fill the Order, store it in _orderCollection under the client id
 * and raise OrderStatusChanged. ChangeOrderHandler uses the same collection and adds each
 * replacement before submitting it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.BitGet;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Model.Model;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.Helpers;

namespace Quasania.Core.DataProviders.BitGet
{
    public partial class BitGetClient : CommonClient
    {
        #region Order

        /// <summary>
        /// Replaces an order by cancelling the exchange order under its current Guid and submitting
        /// a clone under a new Guid. The cancel and submit calls are chosen by market, margin flag
        /// and order type.
        /// </summary>
        private async Task ChangeOrderHandler(IRequest request)
        {
            // Any other request type is ignored rather than rejected.
            var rt = request as ChangeOrderRequest;
            if (rt == null)
                return;

            // The clone is taken first, so rt.Order keeps the old Guid that the cancel calls below
            // need, while only the copy gets the new one.
            Order orderCopy = (Order)rt.Order.Clone();
            // The instrument type is upper-cased before it is compared with the USDT futures
            // description; every other type takes the spot branch below.
            if (rt.Order.Instrument.Type.ToUpper() == FuturesType.USDTFutures.Description())
            {
                // Non-margin futures split on order type: market and limit orders are plain
                // futures orders, and every other type is handled as a price-triggered order.
                if (!rt.Order.IsMargin)
                {
                    // CloseAll position
                    if (rt.Order.OrderType == OrderType.Market || rt.Order.OrderType == OrderType.Limit)
                    {
                        await CancelFuturesLimitOrder(rt.Order.Guid, rt.Order.Instrument.Symbol);
                        // A fresh id is needed because the cancelled order keeps the old one. The
                        // copy is stored before CreateOrder, so it is already in the collection
                        // while the submission runs.
                        orderCopy.Guid = GetOrderId();
                        _orderCollection.Add(orderCopy.Guid, orderCopy);
                        await CreateOrder(orderCopy);
                    }
                    else
                    {
                        await PostCancelFuturesOrder(rt.Order.Instrument.Symbol, rt.Order.Guid);
                        orderCopy.Guid = GetOrderId();
                        _orderCollection.Add(orderCopy.Guid, orderCopy);
                        await EnterOrderFuturesPriceTriggeredOrder(orderCopy);
                    }
                }
                else
                {
                    //Cancel last order
                    await PostCancelMarginCrossOrder(rt.Order.Guid, rt.Order.Instrument.Symbol);
                    // Margin futures orders go through the margin cross cancel call whatever their
                    // order type, and are resubmitted through EnterOrderFutures.
                    orderCopy.Guid = GetOrderId();
                    _orderCollection.Add(orderCopy.Guid, orderCopy);
                    await EnterOrderFutures(orderCopy);
                }
            }
            else
            {
                // Spot orders use the same split of market and limit versus triggered orders as
                // futures, each with its own cancel call; the triggered cancel takes only the
                // Guid.
                if (rt.Order.OrderType == OrderType.Market || rt.Order.OrderType == OrderType.Limit)
                {
                    //Cancel last order
                    await PostCancelSpotOrder(rt.Order.Guid, rt.Order.Instrument.Symbol);
                    orderCopy.Guid = GetOrderId();
                    _orderCollection.Add(orderCopy.Guid, orderCopy);
                    await EnterOrderAsync(orderCopy);
                }
                else
                {
                    //Cancel last order
                    await PostCancelSpotPriceTriggeredOrder(rt.Order.Guid);
                    orderCopy.Guid = GetOrderId();
                    _orderCollection.Add(orderCopy.Guid, orderCopy);
                    await SubmitSpotPriceTriggeredOrder(orderCopy);
                }
            }
        }

        /// <summary>
        /// Clears the order and position collections and opens the authenticated user-data socket.
        /// It returns false, with the exception text in Message, if any step throws, and true
        /// otherwise.
        /// </summary>
        private async Task<bool> RefetchBitgetOrders()
        {
            try
            {
                // New dictionaries replace the old ones, so orders handled earlier are forgotten
                // and the handlers can add them again without key clashes.
                _orderCollection = new Dictionary<string, Order>();
                _positionCollection = new Dictionary<string, Position>();
                if (_UserDataClient == null)
                {
                    // The socket client is created once and reused on later calls.
                    _UserDataClient = new DisposableBitGetWebSocketClient(this, _secretKey, _apiKey, _passphrase);
                }
                // Without an API key no socket is opened, yet the method still returns true with
                // empty collections.
                if (!string.IsNullOrEmpty(_apiKey))
                {
                    // One timestamp feeds both the request and its signature, so the two seconds
                    // values match. GetSignature signs the GET /user/verify path.
                    DateTimeOffset now = DateTimeOffset.UtcNow;
                    _userDataWsResult = _UserDataClient.ConnectToUserDataWebSocket(
                        _UserDataMessagesHandler,
                        false,
                        now.ToUnixTimeSeconds(),
                        GetSignature(now.ToUnixTimeSeconds(), "GET", "/user/verify")
                    );
                }

                return true;
            }
            catch (Exception ex)
            {
                Message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Turns one futures order record into a limit Order and publishes it. A record is dropped
        /// if it has no client id, or if its instrument can be neither found nor created.
        /// </summary>
        private async Task HandleOrdersFutures(GetFuturesOrdersResponseItem item, string marginCoin)
        {
            var order = new Order();
            order.OrderState = GetStatus(item.Status);
            order.OrderAction = GetOrderAction(item.Side);
            order.Guid = item.ClientOid;
            if (string.IsNullOrEmpty(order.Guid))
                return;
            // Lookup comes first, then creation with the margin coin upper-cased; the log line is
            // the only trace of a dropped record.
            order.Instrument = await GetNativeInstrument(item.Symbol, marginCoin);
            if (order.Instrument == null)
            {
                order.Instrument = await TryCreateInstrument(item.Symbol, marginCoin.ToUpper());

                if (order.Instrument == null)
                {
                    LogController.Print($"Order cannot retrieve instrument: {item.Symbol}, canceled.");
                    return;
                }
            }

            order.Sid = item.ClientOid;
            order.OrderInitDate = item.CreateTime;
            // A positive size is used as is. A zero or negative size is scaled by the instrument
            // multiplier, or by 1 when none is set, so -2 with multiplier 10 gives -20, and 0
            // stays 0.
            order.Quantity = item.Size > 0 ? item.Size : item.Size * (order.Instrument.Multiplier ?? 1);
            order.AccountType = AccountType.Spot;
            order.OrderType = OrderType.Limit;
            order.LimitPrice = item.Price;
            // When the collection is the Dictionary from RefetchBitgetOrders, Add throws on a
            // client id already present. A record handled twice therefore fails here, before the
            // event is raised.
            _orderCollection.Add(order.Guid, order);
            OrderStatusChanged.Invoke(
                this,
                new OrderStatusChangedResponse()
                {
                    Order = order
                });
        }

        /// <summary>
        /// Maps a futures price-triggered record to a StopLimit Order whose stop price is the
        /// trigger price.
        /// </summary>
        private async Task HandleOrdersFuturesPrice(GetFuturesPriceTriggeredOrdersResponseItem item, string marginCoin)
        {
            var order = new Order();
            order.OrderState = GetStatus(item.PlanStatus);
            order.OrderAction = GetOrderAction(item.Side);
            order.Guid = item.ClientOid;
            if (string.IsNullOrEmpty(order.Guid))
                return;
            order.Instrument = await GetNativeInstrument(item.Symbol, marginCoin);
            if (order.Instrument == null)
            {
                order.Instrument = await TryCreateInstrument(item.Symbol, marginCoin.ToUpper());

                if (order.Instrument == null)
                {
                    LogController.Print($"Order {item.Symbol} cannot retrieve instrument, canceled.");
                    return;
                }
            }

            order.Sid = item.ClientOid;
            order.OrderInitDate = item.CreateTime;
            order.Quantity = item.Size;
            order.OrderType = OrderType.Limit;
            order.OrderType = OrderType.StopLimit;
            // A plan record with no price gets a limit price of 0.
            order.LimitPrice = item.Price ?? 0;
            order.StopPrice = item.TriggerPrice;
            _orderCollection.Add(order.Guid, order);
            OrderStatusChanged.Invoke(
                this,
                new OrderStatusChangedResponse()
                {
                    Order = order
                });
        }

        /// <summary>
        /// Maps a spot order record. Market orders become Market or StopMarket, limit orders become
        /// Limit, and any other type leaves OrderType at its default.
        /// </summary>
        private async Task HandleOrdersSpot(GetSpotOrdersResponseItem item, string marginCoin)
        {
            var order = new Order();
            order.OrderState = GetStatus(item.Status);
            order.OrderAction = GetOrderAction(item.Side);
            order.Guid = item.ClientOid;
            if (string.IsNullOrEmpty(order.Guid))
                return;
            order.Instrument = await GetNativeInstrument(item.Symbol, marginCoin);
            if (order.Instrument == null)
            {
                order.Instrument = await TryCreateInstrument(item.Symbol, marginCoin.ToUpper());

                if (order.Instrument == null)
                {
                    LogController.Print($"Order {item.Symbol} cannot retrieve instrument, canceled.");
                    return;
                }
            }

            order.Sid = item.ClientOid;
            order.OrderInitDate = item.CreateTime;
            order.Quantity = item.Size;
            // Quote value is size times base price, cast to double: 0.5 at 40000 gives 20000.
            order.QuoteQuantity = (double)(item.Size * item.BasePrice);
            order.AccountType = AccountType.Spot;
            if (item.OrderType == BitGetOrderType.market)
            {
                order.OrderType = OrderType.Market;
                // Only a market order that a price trigger placed (its client id carries the
                // marker that TransactionsGetAsync syncs it by) is a stop market order.
                if (item.ClientOid.Contains("isolated_priceTriggerOrder"))
                {
                    order.OrderType = OrderType.StopMarket;
                    order.StopPrice = item.PriceAvg;
                }
            }
            if (item.OrderType == BitGetOrderType.limit)
            {
                order.OrderType = OrderType.Limit;
                order.LimitPrice = item.PriceAvg;
            }
            // Keyed by Sid, which holds the same client id as Guid.
            _orderCollection.Add(order.Sid, order);
            OrderStatusChanged.Invoke(
                this,
                new OrderStatusChangedResponse()
                {
                    Order = order
                });
        }

        /// <summary>
        /// Maps a spot margin record, marks it IsMargin and takes the quantity from BaseSize.
        /// </summary>
        private async Task HandleOrdersMargin(SpotMarginOrderResponseItem item, string marginCoin)
        {
            var order = new Order();
            order.OrderState = GetStatus(item.Status);
            order.OrderAction = GetOrderAction(item.Side);
            order.Guid = item.ClientOid;
            if (string.IsNullOrEmpty(order.Guid))
                return;
            order.Instrument = await GetNativeInstrument(item.Symbol, marginCoin);
            if (order.Instrument == null)
            {
                order.Instrument = await TryCreateInstrument(item.Symbol, marginCoin.ToUpper());

                if (order.Instrument == null)
                {
                    LogController.Print($"Order {item.Symbol} cannot retrieve instrument, canceled.");
                    return;
                }
            }

            order.Sid = item.ClientOid;
            order.OrderInitDate = item.CreateTime;
            order.Quantity = item.BaseSize;
            order.QuoteQuantity = (double)(item.Size * item.QuoteSize);
            order.IsMargin = true;
            order.AccountType = AccountType.Spot;
            if (item.OrderType == BitGetOrderType.market)
            {
                order.OrderType = OrderType.Market;
                if (item is not null)
                {
                    order.OrderType = OrderType.StopMarket;
                    order.StopPrice = item.PriceAverage;
                }
            }
            if (item.OrderType == BitGetOrderType.limit)
            {
                order.OrderType = OrderType.Limit;
                // The limit price here is the record's order price, not its average fill price.
                order.LimitPrice = item.Price;
            }
            _orderCollection.Add(order.Sid, order);
            OrderStatusChanged.Invoke(
                this,
                new OrderStatusChangedResponse()
                {
                    Order = order
                });
        }

        /// <summary>
        /// Maps a spot price-triggered record to a StopLimit Order, with the execute price as the
        /// limit and the trigger price as the stop.
        /// </summary>
        private async Task HandleOrdersSpotPrice(GetSpotPriceTriggeredOrderResponseItem item, string marginCoin)
        {
            var order = new Order();
            order.OrderState = GetStatus(item.Status);
            order.OrderAction = GetOrderAction(item.Side);
            order.Guid = item.ClientOid;
            if (string.IsNullOrEmpty(order.Guid))
                return;
            order.Instrument = await GetNativeInstrument(item.Symbol, marginCoin);
            if (order.Instrument == null)
            {
                order.Instrument = await TryCreateInstrument(item.Symbol, marginCoin.ToUpper());

                if (order.Instrument == null)
                {
                    LogController.Print($"Order {item.Symbol} cannot retrieve instrument, canceled.");
                    return;
                }
            }

            order.Sid = item.ClientOid;
            order.OrderInitDate = item.CreateTime;
            order.Quantity = item.Size;
            order.OrderType = OrderType.Limit;
            order.OrderType = OrderType.StopLimit;
            order.LimitPrice = item.ExecutePrice;
            order.StopPrice = item.TriggerPrice;
            // As in every handler, the stored Order is the same object sent in the event, so later
            // changes made through one are seen through the other.
            _orderCollection.Add(order.Guid, order);
            OrderStatusChanged.Invoke(
                this,
                new OrderStatusChangedResponse()
                {
                    Order = order
                });
        }

        #endregion Order
    }
}
