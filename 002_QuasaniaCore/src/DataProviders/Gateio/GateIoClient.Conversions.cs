/*
 * Part of the Gate.io client that turns exchange-specific order, position and status values into
 * the program's common types, and signs requests. The data methods each take one strategy object
 * from _restClientManager, await it and pass its result back unchanged, so fetching happens
 * entirely behind those strategies. The Convert overloads map Gate status, side and type enums
 * onto OrderState, OrderAction and the Gate enums, with unmatched values falling to
 * OrderState.Processing or an ArgumentOutOfRangeException. Signing hashes the JSON body and HMACs
 * it together with method, endpoint, query and timestamp under _secretKey.
 */
using AutoMapper;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.GateIo.Enums;
using OrderSide = Quasania.Core.DataProviders.GateIo.Enums.OrderSide;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.GateIo.Websockets.Response;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.GateIo
{
    public partial class GateIoClient : CommonClient
    {
        #region Private fields
        /// <summary>
        /// Static, so every GateIoClient instance in the process shares the same futures book
        /// dictionary, and it outlives any one client.
        /// </summary>
        private static readonly ConcurrentDictionary<string, OrderBook> _futuresOrderBooks = new();
        /// <summary>
        /// Spot counterpart of _futuresOrderBooks, shared across all client instances in the same
        /// way.
        /// </summary>
        private static readonly ConcurrentDictionary<string, OrderBook> _spotOrderBooks = new();
        #endregion

        #region ICommonRestClientData interface impl
        /// <summary>
        /// Returned as object, so callers must know which concrete time type the strategy produces.
        /// </summary>
        private async Task<object> GetCommonServerTime()
        {
            IGetServerTimeMethodStrategy strategy = _restClientManager.GetServerTimeMethodStrategy;
            return await strategy.GetServerTime();
        }

        private async Task<List<SpotPriceTriggeredOrderResponse>> GetCommonSpotPriceTriggeredOrdersResponse()
        {
            IGetSpotPriceTriggeredOrdersMethodStrategy strategy = _restClientManager.GetSpotPriceTriggeredOrders;
            List<SpotPriceTriggeredOrderResponse> result = await strategy.GetSpotPriceTriggeredOrders();

            return result;
        }

        private async Task<List<FutureOrder>> GetFutureOrders()
        {
            IGetFutureOrdersMethodStrategy strategy = _restClientManager.GetFutureOrdersMethodStrategy;
            List<FutureOrder> result = await strategy.GetFutureOrders();

            return result;
        }

        private async Task<List<FuturePriceTriggeredOrderResponse>> GetFuturePriceTriggeredOrdersResponse()
        {
            IGetFuturePriceTriggeredOrdersMethodStrategy strategy = _restClientManager.GetFuturePriceTriggeredOrders;
            List<FuturePriceTriggeredOrderResponse> result = await strategy.GetFuturePriceTriggeredOrders();

            return result;
        }
        #endregion

        #region ICommonRestClientTransform interface impl
        /// <summary>
        /// Only Opened, Closed and Cancelled are matched; any other spot status, including values
        /// added to the enum later, reports Processing rather than failing.
        /// </summary>
        private OrderState Convert(SpotOrderStatus status) =>
            status switch
            {
                SpotOrderStatus.Opened => OrderState.Pending,
                SpotOrderStatus.Closed => OrderState.Executed,
                SpotOrderStatus.Cancelled => OrderState.None,
                _ => OrderState.Processing
            };

        /// <summary>
        /// Cancelled, failed and expired triggers all collapse to None, so a caller cannot tell
        /// them apart after conversion.
        /// </summary>
        private OrderState Convert(SpotPriceTriggeredOrderStatus status) =>
            status switch
            {
                SpotPriceTriggeredOrderStatus.Opened => OrderState.Pending,
                SpotPriceTriggeredOrderStatus.Finish => OrderState.Executed,
                SpotPriceTriggeredOrderStatus.Canceled or SpotPriceTriggeredOrderStatus.Failed or SpotPriceTriggeredOrderStatus.Expired => OrderState.None,
                _ => OrderState.Processing
            };

        /// <summary>
        /// Finished maps to None, not Executed, because only Filled counts as a fill; an order
        /// finished any other way is treated like a cancellation.
        /// </summary>
        private OrderState Convert(SpotOrderFinishAsStatus status) =>
            status switch
            {
                SpotOrderFinishAsStatus.Open => OrderState.Pending,
                SpotOrderFinishAsStatus.Filled => OrderState.Executed,
                SpotOrderFinishAsStatus.Finished or SpotOrderFinishAsStatus.Cancelled => OrderState.None,
                _ => OrderState.Processing
            };

        /// <summary>
        /// Unlike the spot mappings, no futures status maps to None here, so a futures order that
        /// ended without a fill still reads as Executed if its status is Finished.
        /// </summary>
        private OrderState Convert(FutureOrderStatus status) =>
            status switch
            {
                FutureOrderStatus.Open => OrderState.Pending,
                FutureOrderStatus.Finished => OrderState.Executed,
                _ => OrderState.Processing
            };

        private OrderState Convert(FuturePriceTriggeredOrderStatus status) =>
            status switch
            {
                FuturePriceTriggeredOrderStatus.Open => OrderState.Pending,
                FuturePriceTriggeredOrderStatus.Finished => OrderState.Executed,
                _ => OrderState.Processing
            };

        /// <summary>
        /// Refines the plain Finished case by the receipt text: a Finished trigger is Executed only
        /// when receipt equals FinishedReceipt exactly (case-sensitive), and any other receipt,
        /// including null, gives None.
        /// </summary>
        private OrderState Convert(FuturePriceTriggeredOrderStatus status, string receipt)
        {
            if (status == FuturePriceTriggeredOrderStatus.Open)
            {
                return OrderState.Pending;
            }
            else if (status == FuturePriceTriggeredOrderStatus.Finished)
            {
                if (receipt == GateIoConstants.OrderReceipt.FinishedReceipt)
                {
                    return OrderState.Executed;
                }
                else
                {
                    return OrderState.None;
                }
            }

            return OrderState.Processing;
        }

        /// <summary>
        /// Same shape as the receipt overload, but the Finished case is decided by finishAs
        /// matching Succeeded; a null or differing finishAs gives None.
        /// </summary>
        private OrderState ConvertFinishAs(FuturePriceTriggeredOrderStatus status, string finishAs)
        {
            if (status == FuturePriceTriggeredOrderStatus.Open)
            {
                return OrderState.Pending;
            }
            else if (status == FuturePriceTriggeredOrderStatus.Finished)
            {
                if (finishAs == GateIoConstants.OrderFinishAs.Succeeded)
                {
                    return OrderState.Executed;
                }
                else
                {
                    return OrderState.None;
                }
            }

            return OrderState.Processing;
        }

        /// <summary>
        /// Reports Finished as Executed whatever the outcome, so use it only where a finished
        /// trigger is known to have fired.
        /// </summary>
        private OrderState ConvertTriggerStatus(FuturePriceTriggeredOrderStatus status)
        {
            if (status == FuturePriceTriggeredOrderStatus.Open)
            {
                return OrderState.Pending;
            }
            else if (status == FuturePriceTriggeredOrderStatus.Finished)
            {
                return OrderState.Executed;
            }

            return OrderState.Processing;
        }

        /// <summary>
        /// Any side other than Buy or Sell throws, so new enum members must be added here before
        /// they reach this mapping.
        /// </summary>
        private OrderAction Convert(OrderSide side) =>
            side switch
            {
                OrderSide.Buy => OrderAction.Buy,
                OrderSide.Sell => OrderAction.Sell,
                _ => throw new ArgumentOutOfRangeException(nameof(side), side, $"Unknown order type: {side}")
            };

        /// <summary>
        /// Long folds into Buy and Short into Sell, letting futures position actions reuse the
        /// two-sided Gate enum; compare Convert2, which rejects Long and Short.
        /// </summary>
        private OrderSide Convert(OrderAction side) =>
            side switch
            {
                OrderAction.Buy or OrderAction.Long => OrderSide.Buy,
                OrderAction.Sell or OrderAction.Short => OrderSide.Sell,
                _ => throw new ArgumentOutOfRangeException($"Unknown order action: {side}")
            };

        /// <summary>
        /// Stop variants drop to their plain type, so the stop part must be carried separately, for
        /// example as a price-triggered order.
        /// </summary>
        private SpotOrderType Convert(OrderType type) =>
            type switch
            {
                OrderType.Market or OrderType.StopMarket => SpotOrderType.Market,
                OrderType.Limit or OrderType.StopLimit => SpotOrderType.Limit,
                _ => throw new ArgumentOutOfRangeException($"Unknown instrument of type = {type}"),
            };

        /// <summary>
        /// The sign of size picks the side, as Gate signs a futures size: a strictly positive size
        /// is a buy, zero and negative sizes a sell.
        /// </summary>
        private OrderAction Convert(double size)
        {
            if (size > 0)
            {
                return OrderAction.Buy;
            }

            return OrderAction.Sell;
        }
        #endregion

        #region ICommonRestClientData interface impl
        private async Task<List<PositionResponse>> GetPositionsResponse()
        {
            IGetPositionsMethodStrategy strategy = _restClientManager.GetPositionsMethodStrategy;
            List<PositionResponse> result = await strategy.GetPositions();

            return result;
        }
        #endregion

        /// <summary>
        /// Builds the hex signature for a REST call. A null body hashes the empty string, so
        /// body-less requests still send a full 128-character SHA-512 hex digest.
        /// </summary>
        private string GetSignedStringValue<TModel>(string method, string endpoint, long timestamp, string queryString = "", TModel? body = null) where TModel : class
        {
            string payloadHash;
            using (SHA512 sha512 = SHA512.Create())
            {
                // The JSON here must match the bytes actually sent; if the request body is
                // serialized differently, the hash and the signature will not match.
                string payload = body != null ? JsonConvert.SerializeObject(body) : string.Empty;
                byte[] hashBytes = sha512.ComputeHash(Encoding.UTF8.GetBytes(payload));
                StringBuilder sb = new StringBuilder(hashBytes.Length * 2);
                foreach (byte b in hashBytes)
                {
                    // Lowercase two-digit hex per byte: 64 bytes become 128 characters.
                    sb.AppendFormat("{0:x2}", b);
                }
                payloadHash = sb.ToString();
            }

            // Create signature string
            string signatureString = $"{method}\n{endpoint}\n{queryString}\n{payloadHash}\n{timestamp}";

            // The key is the UTF-8 bytes of _secretKey, and the HMAC output is hex-encoded the
            // same way as the payload hash.
            using (HMACSHA512 hmac = new HMACSHA512(Encoding.UTF8.GetBytes(_secretKey)))
            {
                byte[] hashBytes = hmac.ComputeHash(Encoding.UTF8.GetBytes(signatureString));
                StringBuilder sb = new StringBuilder(hashBytes.Length * 2);
                foreach (byte b in hashBytes)
                {
                    sb.AppendFormat("{0:x2}", b);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Stricter than Convert(OrderAction): Long and Short throw here instead of folding into
        /// Buy and Sell.
        /// </summary>
        private OrderSide Convert2(OrderAction side) =>
            side switch
            {
                OrderAction.Buy => OrderSide.Buy,
                OrderAction.Sell => OrderSide.Sell,
                _ => throw new ArgumentOutOfRangeException($"Unknown OrderAction: {side}")
            };

        /// <summary>
        /// Default Guid text starts with eight hex digits and a hyphen, so the suffix is those nine
        /// characters. The instrument argument is ignored and each call returns a new id.
        /// </summary>
        public override string GetOrderId(Instrument? instrument = null) => GateIoConstants.OrderReceipt.BaseReceipt + Guid.NewGuid().ToString().Substring(0, 9);

        /// <summary>
        /// Delegates to the leverage strategy for the given instrument and returns its value as is.
        /// </summary>
        public override async Task<double> GetLeverage(Instrument instrument)
        {
            IGetLeverageMethodStrategy strategy = _restClientManager.GetLeverageMethodStrategy;
            double result = await strategy.GetLeverage(instrument);

            return result;
        }

        /// <summary>
        /// The boolean comes straight from the strategy, so its meaning of success is decided
        /// there.
        /// </summary>
        public override async Task<bool> ChangeInitialLeverage(Instrument instrument, double leverage)
        {
            IChangeInitialLeverageMethodStrategy strategy = _restClientManager.ChangeInitialLeverageMethodStrategy;
            bool result = await strategy.ChangeInitialLeverage(instrument, leverage);

            return result;
        }

        /// <summary>
        /// True when the update's first id is more than one past _orderBook.Id. With _orderBook.Id = 100, a first
        /// id of 101 gives false and 102 gives true.
        /// </summary>
        private bool IsOrderBookFirstUpdate(SpotOrderBookUpdateResponse updateResponse) =>
            updateResponse.FirstUpdateOrderBookId > _orderBook.Id + 1;
    }
}
