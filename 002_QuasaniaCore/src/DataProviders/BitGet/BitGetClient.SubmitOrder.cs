/*
 * Sends a submitted order to the BitGet REST API as a spot, cross-margin or futures
 * price-triggered order. SubmitOrder picks the path from the instrument type, the order type and
 * the Margin flag of the trading options. Each private sender follows the same steps: set the
 * order's QuoteQuantity, check Quantity against the instrument's MinLotSize, build a request
 * object, serialize it, sign it and POST it expecting HTTP 200. The Order passed in is changed in
 * place, because QuoteQuantity is overwritten.
 */
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using System.Net;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using QuantityType = Quasania.Core.Market.QntType;

namespace Quasania.Core.DataProviders.BitGet
{
    public partial class BitGetClient : CommonClient
    {
        #region private methods
        /// <summary>
        /// Places a spot market or limit order on the spot order endpoint. Any failed check throws
        /// before anything is sent.
        /// </summary>
        private async Task EnterOrderAsync(Order order, ITradingOptions? tradingOptions = null)
        {
            // The cast gives null for options of any other type. In that case Force uses
            // order.TimeInForce and post-only is off.
            var tradingOpts = tradingOptions as CommonTradingOptions;

            var endpoint = BitGetEndpoints.CreateSpotOrder(null, false);
            // The millisecond timestamp is signed and also sent as text with the request, so both
            // must use this same value.
            var time = DateTimeOffset.UtcNow;
            var timestamp = time.ToUnixTimeMilliseconds();

            // Base-currency orders value QuoteQuantity at the order price, e.g. Quantity 0.5 at
            // price 60000 gives 30000.
            if (order.QntType == QuantityType.BaseCurrency)
                //base currency type
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);

            // MinLotSize must have a value; reading .Value on an empty nullable throws
            // InvalidOperationException.
            if (!CreateOrderSizeChecker(order.Quantity, order.Instrument.MinLotSize!.Value, false))
                throw new BitGetException($"Order size is invalid, min size is {order.Instrument.MinLotSize!.Value}");

            // Size goes from double to decimal and back. Convert.ToDecimal keeps at most 15
            // significant digits, which trims binary noise from the CalculateSize result. Price is
            // 0 for market orders.
            var request = new SubmitSpotOrderRequest
            {
                Symbol = order.Instrument.Symbol,
                Side = order.OrderAction == OrderAction.Buy ? BitGetOrderSide.buy : BitGetOrderSide.sell,
                OrderType = order.OrderType == OrderType.Limit ? BitGetOrderType.limit : BitGetOrderType.market,
                Force = tradingOpts != null ? GetForce(tradingOpts.TimeInForce, tradingOpts.PostOnly) : GetForce(order.TimeInForce, false),
                Size = Convert.ToDouble(Convert.ToDecimal(CalculateSize(order))),
                ClientOid = order.Guid,
                Price = order.OrderType == OrderType.Limit ? order.LimitPrice : 0
            };
            // Quote-currency orders take QuoteQuantity from the size actually sent, not from the
            // order's own quantity.
            if (order.QntType == QuantityType.QuoteCurrency)
                order.QuoteQuantity = request.Size * GetOrderPrice(order);

            // The body is serialized once, and this exact string is both signed and posted.
            // Serializing again could change the bytes and make the signature not match.
            var bodyData = JsonConvert.SerializeObject(request, Formatting.None);

            var signature = GetSignature(timestamp, endpoint.HttpMethod.Method,
                endpoint.Uri.AbsolutePath, endpoint.Uri.Query, bodyData);

            // The response body is parsed as the order-ids wrapper but is not used here.
            await _apiProcessor.ProcessPostRequest<BitGetResponseWrapper<OrderIdsResponse>>(endpoint,
                (int)HttpStatusCode.OK, new StringContent(bodyData, Encoding.UTF8, "application/json"), timestamp.ToString(),
                signature);
        }
        /// <summary>
        /// Places a conditional futures order that fires at order.StopPrice. Product type and
        /// margin coin are fixed to USDT futures.
        /// </summary>
        private async Task EnterOrderFuturesPriceTriggeredOrder(Order order, ITradingOptions? tradingOptions = null)
        {
            var tradingOpts = tradingOptions as CommonTradingOptions;

            var endpoint = BitGetEndpoints.CreateFuturesPriceTriggeredOrder(null, false);

            if (order.QntType == QuantityType.BaseCurrency)
                //base currency type
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);

            if (!CreateOrderSizeChecker(order.Quantity, order.Instrument.MinLotSize!.Value, false))
                throw new BitGetException($"Order size is invalid, min size is {order.Instrument.MinLotSize!.Value}");

            // Size is the raw Quantity for base-currency orders; otherwise it comes from
            // GetQuoteValue. A limit price is sent only for StopLimit; other types go as market
            // with Price null. ReduceOnly is YES only when the options are CommonTradingOptions
            // with ReduceOnly true.
            var request = new SubmitFuturesPriceTriggeredOrderRequest
            {
                Symbol = order.Instrument.Symbol,
                ProductType = "USDT-FUTURES",
                MarginCoin = "USDT",
                Size = (order.QntType == QuantityType.BaseCurrency)
                    ? order.Quantity
                    : GetQuoteValue(order, order.Instrument.Type),
                Price = (order.OrderType == OrderType.StopLimit)
                    ? order.LimitPrice
                    : (double?)null,
                TriggerPrice = order.StopPrice,
                Side = order.OrderAction == OrderAction.Buy
                    ? BitGetOrderSide.buy
                    : BitGetOrderSide.sell,
                OrderType = order.OrderType == OrderType.StopLimit ? BitGetOrderType.limit : BitGetOrderType.market,
                ClientOid = order.Guid,
                ReduceOnly = tradingOpts?.ReduceOnly == true ? BitGetReduceOnly.YES : BitGetReduceOnly.NO
            };

            if (order.QntType == QuantityType.QuoteCurrency)
                order.QuoteQuantity = request.Size * GetOrderPrice(order);

            var bodyData = JsonConvert.SerializeObject(request, Formatting.None);

            // Here the timestamp is taken after serialization. Only the signature and the header
            // need it, since the body carries no time.
            var time = DateTimeOffset.UtcNow;
            var timestamp = time.ToUnixTimeMilliseconds();

            var signature = GetSignature(
                timestamp,
                endpoint.HttpMethod.Method,
                endpoint.Uri.AbsolutePath,
                endpoint.Uri.Query,
                bodyData
            );

            await _apiProcessor.ProcessPostRequest<BitGetResponseWrapper<OrderIdsResponse>>(
                endpoint,
                (int)HttpStatusCode.OK,
                new StringContent(bodyData, Encoding.UTF8, "application/json"),
                timestamp.ToString(),
                signature
            );
        }



        /// <summary>
        /// Despite its name, sends to the cross-margin order endpoint; SubmitOrder calls it for
        /// spot instruments when Margin is set.
        /// </summary>
        private async Task EnterOrderFutures(Order order, ITradingOptions? tradingOptions = null)
        {
            var tradingOpts = tradingOptions as CommonTradingOptions;

            if (order.QntType == QuantityType.BaseCurrency)
                //base currency type
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);

            // Market buys skip the minimum-size check because they are sized in quote currency
            // (QuoteSize). All other orders must pass it.
            if (!CreateOrderSizeChecker(order.Quantity, order.Instrument.MinLotSize!.Value, false) && !(order.OrderType == OrderType.Market && order.OrderAction == OrderAction.Buy))
                throw new BitGetException($"Order size is invalid, min size is {order.Instrument.MinLotSize!.Value}");
            //in case Market we dont need to check this

            var endpoint = BitGetEndpoints.CreateCrossMarginOrder(null, false);

            // Exactly one of QuoteSize and BaseSize is set. A market buy sends only QuoteSize;
            // every other combination sends only BaseSize. Both values go through the same decimal
            // round trip as the spot size.
            var request = new SubmitMarginCrossOrderRequest()
            {
                Symbol = order.Instrument.Symbol,
                QuoteSize =
                    (order.OrderAction == OrderAction.Buy && order.OrderType == OrderType.Market)
                        ? Convert.ToDouble(Convert.ToDecimal(GetMarketOrderQuoteSize(order, order.Instrument.Type)))
                        : null,
                BaseSize =
                    (order.OrderAction == OrderAction.Buy && order.OrderType == OrderType.Market)
                        ? null
                        : Convert.ToDouble(Convert.ToDecimal(GetBaseValue(order, order.Instrument.Type))),
                Price = order.OrderType == OrderType.Limit ? order.LimitPrice : (double?)null,
                Side = order.OrderAction == OrderAction.Buy ? BitGetOrderSide.buy : BitGetOrderSide.sell,
                OrderType = order.OrderType == OrderType.Limit ? BitGetOrderType.limit : BitGetOrderType.market,
                ClientOid = order.Guid,                
                Force = tradingOpts != null ? GetForce(tradingOpts.TimeInForce, tradingOpts.PostOnly) : GetForce(order.TimeInForce, false),

            };
            // For quote-currency orders, a market buy takes QuoteQuantity from GetQuoteValue.
            // Other orders use BaseSize × price, e.g. 0.2 × 3000 = 600.
            if (order.QntType == QuantityType.QuoteCurrency)
            {
                if (order.OrderAction == OrderAction.Buy && order.OrderType == OrderType.Market)
                {
                    order.QuoteQuantity = GetQuoteValue(order, order.Instrument.Type);
                }
                else
                {
                    // BaseSize has a value here because this branch's condition is the complement
                    // of the one that left BaseSize null.
                    order.QuoteQuantity = request.BaseSize!.Value * GetOrderPrice(order);
                }
            }
            var bodyData = JsonConvert.SerializeObject(request, Formatting.None);

            var time = DateTimeOffset.UtcNow;
            var timestamp = time.ToUnixTimeMilliseconds();

            var signature = GetSignature(timestamp, endpoint.HttpMethod.Method,
                endpoint.Uri.AbsolutePath, endpoint.Uri.Query, bodyData);

            await _apiProcessor.ProcessPostRequest<BitGetResponseWrapper<OrderIdsResponse>>(endpoint,
                (int)HttpStatusCode.OK, new StringContent(bodyData, Encoding.UTF8, "application/json"), timestamp.ToString(),
                signature);
        }
        #endregion

        /// <summary>
        /// Routes a submitted order by instrument type and order type. Only SubmitOrderRequest is
        /// handled; any other request, or an instrument type other than SPOT or FUTURE, does
        /// nothing. The order is stored in _orderCollection before any checks, so it stays there
        /// even when validation throws.
        /// </summary>
        public override async Task SubmitOrder(IRequest request)
        {
            if (request is SubmitOrderRequest submitOrderRequest)
            {
                _orderCollection.Add(submitOrderRequest.Order.Guid, submitOrderRequest.Order);
                // Only the Margin flag is read from these options here; the original
                // TradingOptions object is still what gets passed down.
                var tradingOpts = submitOrderRequest.TradingOptions as CommonTradingOptions;
                // Upper-casing makes the type match case-insensitively, so "spot" and "Spot" both
                // route here.
                if (submitOrderRequest.Order.Instrument.Type.ToUpper() == "SPOT")
                {
                    if (submitOrderRequest.Order.OrderType == OrderType.Market ||
                        submitOrderRequest.Order.OrderType == OrderType.Limit)
                    {
                        // Margin false sends to the spot endpoint; Margin true sends to the
                        // cross-margin endpoint through EnterOrderFutures.
                        if (!tradingOpts.Margin)
                            await EnterOrderAsync(submitOrderRequest.Order, submitOrderRequest.TradingOptions);
                        else
                            await EnterOrderFutures(submitOrderRequest.Order, submitOrderRequest.TradingOptions);
                    }
                    else if (!tradingOpts.Margin)
                    {
                        // Non-market, non-limit spot orders without margin go to the spot trigger
                        // path. Trading options are not passed on.
                        await SubmitSpotPriceTriggeredOrder(submitOrderRequest.Order);
                    }
                    else if (submitOrderRequest.Order.OrderType == OrderType.StopMarket ||
                             submitOrderRequest.Order.OrderType == OrderType.StopLimit)
                    {
                        // Margin stop orders on spot are rejected. Other margin order types fall
                        // through and send nothing.
                        throw new BitGetException("Spot Order type not supported.");
                    }
                }
                else if (submitOrderRequest.Order.Instrument.Type.ToUpper() == BitGetConst.FUTURE)
                {
                    if (submitOrderRequest.Order.OrderType == OrderType.Market ||
                        submitOrderRequest.Order.OrderType == OrderType.Limit)
                    {
                        // Futures market and limit orders go through CreateOrder with the original
                        // options.
                        await CreateOrder(submitOrderRequest.Order, submitOrderRequest.TradingOptions);
                    }
                    else
                    {
                        // Every other futures order type goes to the price-triggered endpoint.
                        // Only StopLimit gets a limit price there; the rest are sent as market
                        // triggers.
                        await EnterOrderFuturesPriceTriggeredOrder(submitOrderRequest.Order,
                            submitOrderRequest.TradingOptions);
                    }
                }
            }
        }
    }
}
