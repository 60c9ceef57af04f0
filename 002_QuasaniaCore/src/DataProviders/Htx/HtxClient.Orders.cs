/*
 * Turns HTX order payloads (spot stop orders, futures orders and futures stop orders) into the
 * common Order model and sends new spot, spot stop and margin orders to HTX. Each converter
 * resolves the instrument by trying GetNativeInstrument first and TryCreateInstrument second. It
 * then fills in type, prices and quantities, stores the order in _orderCollection under its Guid
 * and raises OrderStatusChanged with it. The three Place methods serialize a request to JSON, post
 * it through _apiProcessor and return the typed response, which may be null.
 */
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
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Model.Model;
using Instrument = Quasania.Model.Model.Instrument;
using OrderState = Quasania.Core.Enums.OrderState;

namespace Quasania.Core.DataProviders.Htx
{
    /// <summary>
    /// Class containing API calls for HTX windows client.
    /// Inherits from CommonClient.
    /// </summary>
    public partial class HtxClient : CommonClient
    {
        /// <summary>
        /// Builds the order before filtering, but it is stored and published only when
        /// ClientOrderId is non-empty and does not contain "SettlementApi"; other payloads are
        /// dropped without a log entry.
        /// </summary>
        private async Task AddOrderAsync(HtxSpotStopOrder item, bool isMargin = false)
        {
            var order = new Order
            {
                AccountType = AccountType.Htx,
                OrderState = GetOrderState(item),
                OrderAction = ConvertSide(item.OrderSide),
                Guid = item.ClientOrderId,
                IsMargin = isMargin,
            };

            if (!string.IsNullOrEmpty(item.ClientOrderId) && !item.ClientOrderId.Contains("SettlementApi"))
            {
                // There is no null check after this lookup on the spot path, so the order can be
                // stored with a null Instrument.
                order.Instrument = 
                    await GetNativeInstrument(item.Symbol, Constants.SPOT) ??
                    await TryCreateInstrument(item.Symbol, Constants.SPOT);      

                order.Sid = item.ClientOrderId;
                // LastActTime is read as Unix milliseconds; FromUnixTimeMilliseconds gives a zero
                // offset, so the resulting DateTime holds UTC wall-clock time.
                order.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(item.LastActTime).DateTime;

                var timeInForce = GetTimeInForce(item.TimeInForce);
                order.TimeInForce = timeInForce;

                if (item.OrderType == HtxOrderType.StopLimit)
                {
                    order.OrderType = OrderType.StopLimit;
                    order.LimitPrice = (double)item.OrderPrice;
                    order.StopPrice = (double)item.StopPrice;
                    order.Quantity = (double)item.OrderSize!;
                    // Quote value uses the stop price rather than the limit price; size 2 with
                    // stop 100 gives 200.
                    order.QuoteQuantity = (double)(item.OrderSize! * item.StopPrice)!;
                }

                else if (item.OrderType == HtxOrderType.MarketIfTouched)
                {
                    // A buy measures its amount by OrderValue and a sell by OrderSize, so Quantity
                    // comes from a different field per side. For example, OrderValue 50 with stop
                    // 4 gives Quantity 50 and QuoteQuantity 200.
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

                    // Stop limit and market-if-touched are the only mapped types; any other
                    // HtxOrderType keeps the defaults set in the initializer.
                    order.OrderType = OrderType.StopMarket;
                    order.StopPrice = (double)item.StopPrice;
                }

                // The order is stored before the event fires, so handlers that look it up by Guid
                // can find it.
                _orderCollection.Add(order.Guid, order);
                OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
            }
        }

        /// <summary>
        /// Guid prefers the client order id and falls back to the exchange's string id when
        /// ClientOrderId is null.
        /// </summary>
        private async Task AddOrderAsync(HtxFutureOrder item)
        {
            var order = new Order
            {
                AccountType = AccountType.Htx,
                OrderState = GetOrderState(item),
                OrderAction = ConvertSide(item.Direction),
                Guid = item.ClientOrderId?.ToString() ?? item.OrderIdStr,
                Instrument =
                    await GetNativeInstrument(item.ContractCode, Constants.FUTURE) ??
                    await TryCreateInstrument(item.ContractCode, Constants.FUTURE)
            };

            // Unlike the spot path, an unresolved instrument stops processing here, and the order
            // is neither stored nor published.
            if (order.Instrument is null)
            {
                LogController.Print($"Instrument not found for {item.ContractCode}, doing nothing on received order", true);
                return;
            }
            
            // Orders whose source is "trigger_order" are skipped entirely.
            if (item.OrderSource == "trigger_order")
            {
                return;
            }

            order.Sid = item.OrderIdStr;
            order.OrderInitDate = DateTimeOffset.FromUnixTimeMilliseconds(item.CreatedAt).DateTime;
            // Volume is a contract count scaled by MinLotSize; for example, 5 contracts at 0.001
            // give 0.005. A missing MinLotSize becomes 0 and yields quantity 0.
            order.Quantity = (double)item.Volume * order.Instrument.MinLotSize.GetValueOrDefault();

            var orderType = (item.OrderPriceType ?? string.Empty).ToLowerInvariant();

            // The checks compare against enum member names and are case-sensitive. Any price type
            // containing "Limit" or "Opponent", or equal to "Post_Only", is treated as a limit
            // order at item.Price.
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
                order.QuoteQuantity = order.Quantity * (double)item.Price;
            }

            _orderCollection.Add(order.Guid, order);
            OrderStatusChanged?.Invoke(this, new OrderStatusChangedResponse { Order = order });
        }

        /// <summary>
        /// Both Guid and Sid use the exchange OrderId here, and the trigger_order check runs before
        /// the instrument check.
        /// </summary>
        private async Task AddOrderAsync(HtxFutureStopOrder item)
        {
            var order = new Order
            {
                AccountType = AccountType.Htx,
                OrderState = GetOrderState(item),
                OrderAction = ConvertSide(item.Direction),
                Guid = item.OrderId,
                Instrument =
                    await GetNativeInstrument(item.ContractCode, Constants.FUTURE) ??
                    await TryCreateInstrument(item.ContractCode, Constants.FUTURE)
            };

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

            // Every futures stop order that gets past both early returns is recorded as
            // good-till-cancel.
            order.TimeInForce = TimeInForce.GoodTillCancel;
            // Only an exact "Limit" match becomes StopLimit, with the limit taken from OrderPrice
            // and the trigger from TriggerPrice. Quote value uses the limit price: 3 units at 10
            // gives 30.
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
        /// <summary>
        /// Posts a regular spot order to the create-spot-order endpoint as a UTF-8 JSON body.
        /// </summary>
        private async Task<HtxOrderResponse?> PlaceOrder(HtxCreateOrderRequest request)
        {
            var endpoint = HtxEndpoints.Trade.CreateSpotOrder();

            var httpContent = new StringContent(
                JsonConvert.SerializeObject(request),
                Encoding.UTF8,
                "application/json");

            // The deserialized HtxOrderResponse is returned without any status inspection, so
            // callers must handle a null or failed result.
            var response = await _apiProcessor.ProcessPostRequest<HtxOrderResponse>(endpoint, 10, httpContent);

            return response;
        }

        /// <summary>
        /// Follows the same POST flow as PlaceOrder, but targets the spot stop-order endpoint with
        /// a stop-order request body.
        /// </summary>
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

        /// <summary>
        /// Sends margin orders to the auto-margin spot endpoint and parses the reply as
        /// HtxMarginOrderResponse instead of HtxOrderResponse.
        /// </summary>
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
    }
}
