using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Error;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.Enums;
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>
    /// Client for interacting with the Gate.io cryptocurrency exchange API.
    /// </summary>
    public partial class GateIoClient : CommonClient
    {
        /// <summary>
        /// Cancels a futures order or a futures price triggered order by its client-assigned GUID
        /// </summary>
        /// <param name="order">The order to cancel</param>
        /// <exception cref="InvalidOperationException">Throws if no order with the GUID exists</exception>
        public async Task CancelFutureOrder(Order order)
        {
            // Both lists are fetched before any cancel, so an order is matched against a snapshot
            // taken once per call.
            List<FuturePriceTriggeredOrderResponse> triggeredOrders = await GetFuturesPriceTriggeredOpenedOrders();
            List<FutureOrder> futureOrders = await GetFuturesOpenedOrders();

            // The order is cancelled only if its client tag appears in at least one of the two
            // lists; with neither, nothing is sent to the exchange.
            if (!triggeredOrders.Any(f => f.Initial.Text == order.Guid) &&
                !futureOrders.Any(f => f.Text == order.Guid))
            {
                throw new InvalidOperationException($"Order {order.Guid} could not be found.");
            }

            // Market and Limit orders live in the plain futures order list; every other order type
            // is treated as a price triggered order and looked up by the tag on its initial order.
            if (order.OrderType is OrderType.Market or OrderType.Limit)
            {
                // Existence of the tag was checked against both lists combined, so this First can
                // still throw if the tag only matched a trigger order while the type is Market or
                // Limit. A null Guid is matched as an empty tag here.
                FutureOrder futureOrder = futureOrders.First(f => f.Text == (order.Guid ?? ""));
                await CancelFutureOrder(futureOrder.Id);
            }
            else
            {
                FuturePriceTriggeredOrderResponse triggeredOrder =
                    triggeredOrders.First(f => f.Initial.Text == (order.Guid ?? ""));
                await CancelFuturesOrderPriceTriggered(triggeredOrder.Id);
            }
        }

        /// <summary>
        /// Cancels a futures order by its exchange ID
        /// </summary>
        /// <param name="orderId">The exchange-assigned ID of the order</param>
        /// <returns>The cancelled order</returns>
        public async Task<FutureOrder> CancelFutureOrder(long orderId)
        {
            // Futures deletes are routed by the configured settle currency and by whether test
            // mode is on.
            EndpointData endpoint = GateIoEndpoints.DeleteFutureOrders(Constants.Settle, orderId, IsTestMode);
            DateTimeOffset unixTimestamp = DateTimeOffset.UtcNow;

            // The signature and the request header must carry the same seconds value, so it is
            // taken once and reused for both.
            long timestamp = unixTimestamp.ToUnixTimeSeconds();
            // The signature covers the method, path, timestamp and query string; changing the
            // endpoint without re-signing would invalidate the request.
            string signature = GetSignedStringValue<object>(endpoint.HttpMethod.Method,
                endpoint.Uri.AbsolutePath ?? "",
                timestamp,
                endpoint.Uri.Query);

            // The header values are passed in the order timestamp then signature.
            return await _apiProcessor.ProcessDeleteRequest<FutureOrder>(endpoint, DeleteRequestTimeout,
                new object[] { timestamp.ToString(), signature });
        }

        /// <summary>
        /// Cancels a futures price triggered order by its exchange ID
        /// </summary>
        /// <param name="orderId">The exchange-assigned ID of the price triggered order</param>
        /// <returns>The cancelled price triggered order</returns>
        public async Task<FuturePriceTriggeredOrderResponse> CancelFuturesOrderPriceTriggered(long orderId)
        {
            EndpointData endpoint = GateIoEndpoints.DeleteFuturesPriceTriggeredOrder(Constants.Settle, orderId, IsTestMode);
            DateTimeOffset unixTimestamp = DateTimeOffset.UtcNow;

            long timestamp = unixTimestamp.ToUnixTimeSeconds();
            string signature = GetSignedStringValue<object>(endpoint.HttpMethod.Method,
                endpoint.Uri.AbsolutePath ?? "",
                timestamp,
                endpoint.Uri.Query);

            return await _apiProcessor.ProcessDeleteRequest<FuturePriceTriggeredOrderResponse>(endpoint, DeleteRequestTimeout,
                new object[] { timestamp.ToString(), signature });
        }

        /// <summary>
        /// Cancels a spot price triggered order by its exchange ID
        /// </summary>
        /// <param name="orderId">The exchange-assigned ID of the price triggered order</param>
        /// <returns>The cancelled price triggered order</returns>
        public async Task<SpotPriceTriggeredOrderResponse> CancelOrderPriceTriggered(long orderId)
        {
            EndpointData endpoint = GateIoEndpoints.DeleteSpotPriceTriggeredOrder(orderId, IsTestMode);
            DateTimeOffset unixTimestamp = DateTimeOffset.UtcNow;

            long timestamp = unixTimestamp.ToUnixTimeSeconds();
            string signature = GetSignedStringValue<object>(endpoint.HttpMethod.Method,
                endpoint.Uri.AbsolutePath ?? "",
                timestamp,
                endpoint.Uri.Query);

            return await _apiProcessor.ProcessDeleteRequest<SpotPriceTriggeredOrderResponse>(endpoint, DeleteRequestTimeout,
                new object[] { timestamp.ToString(), signature });
        }
    }
}
