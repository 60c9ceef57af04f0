using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Quasania.Core.Controllers;
using Quasania.Core.Controllers.WorkspaceController;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Models.ApiResponse;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Htx.Models.WebSockets.Request;
using Quasania.Core.DataProviders.Htx.Models.WebSockets.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets.Response.OfFuture;
using Quasania.Core.DataProviders.Htx.Models.WebSockets.Response.OfSpot;
using Quasania.Core.DataProviders.Htx.Models.WebSockets.Response.OfSwap;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Supreme.Extensions;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Core.Market.Account;
using Quasania.Core.Market.Request;
using Quasania.Core.Market.Response;
using Quasania.Core.Model;
using Quasania.Model.Model;
using Instrument = Quasania.Model.Model.Instrument;
using OrderState = Quasania.Core.Enums.OrderState;
using static Quasania.Core.DataProviders.Htx.Extensions.HtxExtensions;

namespace Quasania.Core.DataProviders.Htx
{
    /// <summary>
    /// Class containing API calls for HTX windows client.
    /// Inherits from CommonClient.
    /// </summary>
    public partial class HtxClient : CommonClient
    {
        private async Task AddOrderAsync(HtxSpotStopOrder item, bool isMargin = false)
        {
            var order = new Order
            {
                AccountType = AccountType.Htx,
                OrderState = ConvertState(item),
                OrderAction = ConvertSide(item.OrderSide),
                Guid = item.ClientOrderId,
                IsMargin = isMargin,
            };

            // Orders without a client id, or whose client id contains "SettlementApi", get a
            // record built but are never stored or announced.
            if (!string.IsNullOrEmpty(item.ClientOrderId) && !item.ClientOrderId.Contains("SettlementApi"))
            {
                order.Instrument = 
                    await GetNativeInstrument(item.Symbol, TradingPlatform) ??
                    await TryCreateInstrument(item.Symbol, TradingPlatform);      

                order.Sid = item.ClientOrderId;
                order.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(item.LastActTime).DateTime;

                var timeInForce = ConvertTimeInForceToCommon(item.TimeInForce);
                order.TimeInForce = timeInForce;

                if (item.OrderType == HtxOrderType.StopLimit)
                {
                    order.OrderType = OrderType.StopLimit;
                    order.LimitPrice = (double)item.OrderPrice;
                    order.StopPrice = (double)item.StopPrice;
                    order.Quantity = (double)item.OrderSize!;
                    // For a stop limit the quote quantity is valued at the stop price rather than
                    // the limit price.
                    order.QuoteQuantity = (double)(item.OrderSize! * item.StopPrice)!;
                }

                else if (item.OrderType == HtxOrderType.MarketIfTouched)
                {
                    // A buy market-if-touched order is sized by order value and a sell one by
                    // order size, so each side reads its quantity from a different field.
                    if (item.OrderSide == HtxOrderSide.Buy)
                    {
                        order.StopPrice = (double)item.StopPrice;
                        order.Quantity = (double)item.OrderValue!;
                        order.QuoteQuantity = (double)(item.OrderValue * item.StopPrice);
                    }
                    else
                    {
                        order.StopPrice = (double)item.StopPrice;
                        order.Quantity = (double)item.OrderSize!;
                        order.QuoteQuantity = (double)(item.OrderSize! * item.StopPrice)!;
                    }

                    order.OrderType = OrderType.StopMarket;
                    order.StopPrice = (double)item.StopPrice;
                }

                // Dictionary Add throws when the Guid is already present, so the same order must
                // not reach this point twice.
                _orderCollection.Add(order.Guid, order);
                OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
            }
        }

        /// <summary>
        /// Builds and announces a record for a futures order that is not yet known; the Guid falls
        /// back to the exchange order id when there is no client id.
        /// </summary>
        private async Task AddOrderAsync(HtxFutureOrder item)
        {
            var order = new Order
            {
                AccountType = AccountType.Htx,
                OrderState = ConvertState(item),
                OrderAction = ConvertSide(item.Direction),
                Guid = item.ClientOrderId?.ToString() ?? item.OrderIdStr,
                Instrument =
                    await GetNativeInstrument(item.ContractCode, TradingPlatform) ??
                    await TryCreateInstrument(item.ContractCode, TradingPlatform)
            };

            if (order.Instrument is null)
            {
                LogController.Print($"Instrument not found for {item.ContractCode}, doing nothing on received order", true);
                return;
            }
            
            // Orders that come from a trigger are skipped here; HandleFutureStopOrderUpdate
            // updates them through their stop order.
            if (item.OrderSource == "trigger_order")
            {
                return;
            }

            order.Sid = item.OrderIdStr;
            order.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(item.CreatedAt).DateTime;
            // The exchange reports volume in contracts, and this converts it to units; with no
            // minimum lot size the quantity comes out as zero.
            order.Quantity = (double)item.Volume * order.Instrument.MinLotSize.GetValueOrDefault();

            var orderType = (item.OrderPriceType ?? string.Empty).ToLowerInvariant();

            // Types that start with or contain Limit or Opponent, and Post_Only, are all stored as
            // limit orders; any other type except Market leaves the order type unset.
            if (item.OrderPriceType.StartsWith(nameof(HtxOrderType.Limit))
                || item.OrderPriceType == nameof(HtxOrderType.Post_Only)
                || item.OrderPriceType.Contains(nameof(HtxOrderType.Limit))
                || item.OrderPriceType.Contains(nameof(HtxOrderType.Opponent)))
            {
                order.OrderType = OrderType.Limit;
                order.LimitPrice = (double)item.Price;
                order.QuoteQuantity = order.Quantity * order.LimitPrice;
            }
            else if (item.OrderPriceType == nameof(HtxOrderType.Market))
            {
                order.OrderType = OrderType.Market;
                // A market order's quote quantity uses the price reported on the order.
                order.QuoteQuantity = order.Quantity * (double)item.Price;
            }

            _orderCollection.Add(order.Guid, order);
            OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
        }

        private async Task AddOrderAsync(HtxFutureStopOrder item)
        {
            var order = new Order
            {
                AccountType = AccountType.Htx,
                OrderState = ConvertState(item),
                OrderAction = ConvertSide(item.Direction),
                Guid = item.OrderId,
                Instrument =
                    await GetNativeInstrument(item.ContractCode, TradingPlatform) ??
                    await TryCreateInstrument(item.ContractCode, TradingPlatform)
            };

            // Unlike the plain futures overload, the trigger check comes before the instrument
            // check, so a triggered order with no instrument is skipped without a log entry.
            if (item.OrderSource == "trigger_order")
            {
                return;
            }

            if (order.Instrument is null)
            {
                LogController.Print($"Instrument not found for {item.ContractCode}, doing nothing on received order", true);
                return;
            }

            order.Sid = item.OrderId;
            order.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(item.CreatedAt).DateTime;
            order.Quantity = (double)item.Volume * order.Instrument.MinLotSize.GetValueOrDefault();

            var orderType = (item.OrderPriceType ?? string.Empty).ToLowerInvariant();

            // Futures stop orders are always stored as good till cancel.
            order.TimeInForce = TimeInForce.GoodTillCancel;
            if (item.OrderPriceType == nameof(HtxOrderType.Limit))
            {
                order.OrderType = OrderType.StopLimit;
                order.LimitPrice = (double)item.OrderPrice;
                order.StopPrice = (double)item.TriggerPrice;
                order.QuoteQuantity = order.Quantity * order.LimitPrice;
            }
            else if (item.OrderPriceType.Contains(nameof(HtxOrderType.Opponent)))
            {
                order.OrderType = OrderType.StopMarket;
                order.StopPrice = (double)item.TriggerPrice;
                order.QuoteQuantity = order.Quantity * order.StopPrice;
            }

            _orderCollection.Add(order.Guid, order);
            OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
        }

        #region Trade
        private async Task<HtxOrderResponse?> PlaceOrder(HtxCreateOrderRequest request)
        {
            var endpoint = HtxEndpoints.Trade.CreateSpotOrder();

            var httpContent = new StringContent(
                JsonConvert.SerializeObject(request),
                Encoding.UTF8,
                "application/json");

            // Posts the serialized request as UTF-8 JSON; the same pattern is used for stop and
            // margin orders below.
            var response = await _apiProcessor.ProcessPostRequest<HtxOrderResponse>(endpoint, 10, httpContent);

            return response;
        }

        private async Task<HtxOrderResponse?> PlaceStopOrder(HtxCreateSpotStopOrderRequest request)
        {
            var endpoint = HtxEndpoints.Trade.CreateSpotStopOrder();

            var httpContent = new StringContent(
                JsonConvert.SerializeObject(request),
                Encoding.UTF8,
                "application/json");

            var response = await _apiProcessor.ProcessPostRequest<HtxOrderResponse>(endpoint, 10, httpContent);

            return response;
        }

        private async Task<HtxMarginOrderResponse?> PlaceMarginOrder(HtxCreateMarginOrderRequest request)
        {
            var endpoint = HtxEndpoints.Trade.CreateSpotAutoMarginOrder();

            var httpContent = new StringContent(
                JsonConvert.SerializeObject(request),
                Encoding.UTF8,
                "application/json");

            var response = await _apiProcessor.ProcessPostRequest<HtxMarginOrderResponse>(endpoint, 10, httpContent);

            return response;
        }
        #endregion

        /// <summary>
        /// Updates older than the trading socket's connection are dropped, since those orders are
        /// expected to be known already; with no socket client the cutoff is the current time, so
        /// every order created before now is dropped.
        /// </summary>
        private async void HandleFutureOrderUpdate(HtxFutureOrderUpdate afo)
        {
            if (DateTimeOffset.FromUnixTimeMilliseconds(afo.OrderCreatedAt) < (_wsTradingClient?.ConnectionTime ?? DateTimeOffset.UtcNow))
            {
                return;
            }

            lock (_ordersLock)
            {
                // A record may be stored under the exchange order id or under the client id, so
                // both keys are tried before the update is treated as a new order.
                if (_orderCollection.TryGetValue(afo.OrderId, out var order)
                || _orderCollection.TryGetValue(afo.ClientOrderId, out order))
                {
                    order.IsMargin = true;
                    order.OrderState = ConvertState(afo);
                    order.OrderAction = ConvertSide(afo.Direction!);
                    // Quantity is rebuilt from contracts only once something has filled; for
                    // example 3 contracts with a minimum lot size of 0.01 give 0.03, and at a
                    // price of 2000 a quote quantity of 60.
                    if (afo.FilledAmount > 0 && order.Instrument is not null)
                    {
                        order.Quantity = (double)afo.Volume!.Value * order.Instrument.MinLotSize.GetValueOrDefault();
                        if (afo.Price > 0)
                        {
                            order.QuoteQuantity = (double)afo.Volume * order.Instrument.MinLotSize.GetValueOrDefault() * (double)afo.Price;
                        }
                    }

                    BroadcastOrder(order);
                    // A cancelled order is broadcast first and then removed under both its Sid and
                    // its Guid, because either key may have been used when it was stored.
                    if (order.OrderState is OrderState.Cancelled)
                    {
                        _orderCollection.RemoveConcurrent(order.Sid);
                        _orderCollection.RemoveConcurrent(order.Guid);
                    }

                    return;
                }
            }

            // Runs outside the lock, because an await cannot appear inside a lock block; the order
            // is not in the collection at this point, so it is added as new.
            await AddOrderAsync(afo);
        }

        private async Task HandleFutureStopOrderUpdate(HtxFutureStopOrder item)
        {
            if (DateTimeOffset.FromUnixTimeMilliseconds(item.CreatedAt) < (_wsTradingClient?.ConnectionTime ?? DateTimeOffset.UtcNow))
            {
                return;
            }

            // Stop orders that carry a client id are added as new records rather than matched
            // against existing ones.
            if (item.OrderSource == "stop" && item.ClientOrderId.HasValue)
            {
                await AddOrderAsync(item);
                return;
            }

            lock (_ordersLock)
            {
                // The lookup tries the order id, then the client id as text, then the string form
                // of the order id; an update that matches none of them is ignored.
                if (!_orderCollection.TryGetValue(item.OrderId, out var order)
                && !(item.ClientOrderId.HasValue
                && _orderCollection.TryGetValue(item.ClientOrderId.Value.ToString(), out order))
                && !_orderCollection.TryGetValue(item.OrderIdStr, out order))
                {
                    return;
                }

                // When a stop order triggers, the record is turned into a stop limit carrying the
                // order price, unless it is one already.
                if (item.OrderSource == "trigger_order" && order.OrderType != OrderType.StopLimit)
                {
                    order.OrderType = ConvertOrderType(nameof(OrderType.StopLimit));
                    order.LimitPrice = (double)item.OrderPrice;
                }

                order.OrderState = ConvertState(item);

                BroadcastOrder(order);

                if (order.OrderState == OrderState.Cancelled)
                {
                    _orderCollection.RemoveConcurrent(order.Sid);
                    _orderCollection.RemoveConcurrent(order.Guid);
                }
            }
        }
    }
}
