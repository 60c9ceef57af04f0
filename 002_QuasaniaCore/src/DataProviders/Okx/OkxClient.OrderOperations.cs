/*
 * Maps orders to OKX order-operation requests and sends them. The amend and cancel methods each
 * serialize an OkxOrderOperationRequest to JSON, leaving out null fields, and post it through
 * _apiProcessor to an OKX endpoint. The algo cancel sends the request inside a one-element array.
 * The CancelOrder override turns a general CancelOrderRequest into such a request and picks the
 * algo or regular endpoint by order type. GetQuantityInCoin, RoundToStep and GetDecimalsFromStep
 * turn a quote-currency amount into a coin quantity snapped to the instrument's lot step.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Okx.Enums;
using Quasania.Core.DataProviders.Okx.Models.Request;
using Quasania.Core.DataProviders.Okx.Models.Response;
using Quasania.Core.DataProviders.Okx.Models.Response.Error;
using Quasania.Core.Enums;
using Quasania.Core.Extensions;
using Quasania.Core.Market;
using Quasania.Model;
using Quasania.Model.Model;
using Order = Quasania.Core.Market.Order;

namespace Quasania.Core.DataProviders.Okx
{
    public partial class OkxClient : CommonClient
    {
        /// <summary>
        /// Matches the upper-cased name against the shared market type names and returns the OKX
        /// enum value boxed as object. Any other name yields null, so callers must handle an
        /// unsupported market type.
        /// </summary>
        protected override object GetProviderMarketType(string marketType)
        {
            if (marketType.ToUpper() == MarketTypeNames.Linear)
                return Enums.MarketType.Linear;

            if (marketType.ToUpper() == MarketTypeNames.Spot)
                return Enums.MarketType.Spot;

            return null;
        }
        
        /// <summary>
        /// Divides the order's quote amount by the price from GetOrderPrice, then snaps the result
        /// to MinLotSize when one is set. Rounding to the nearest step can go up, so if the rounded
        /// size would cost more than QuoteQuantity, one step is taken off. With quote 100, price 30
        /// and step 0.5, 3.333 rounds to 3.5, which costs 105, so 3.0 is returned.
        /// </summary>
        private double GetQuantityInCoin(Order order, string symbol)
        {
            var price = GetOrderPrice(order);

            // Calc order size (in coin)
            var qty = order.QuoteQuantity / price;
            // A missing or zero lot size skips snapping, which also keeps RoundToStep from taking
            // a remainder by zero.
            if (order.Instrument.MinLotSize != null && order.Instrument.MinLotSize != 0)
            {
                qty = RoundToStep(qty, order.Instrument.MinLotSize ?? 0);
                if (qty * price > order.QuoteQuantity) qty -= order.Instrument.MinLotSize ?? 0;
            }

            return qty;
        }
        
        /// <summary>
        /// Snaps value to the multiple of stepSize nearest to it. The comparison below is strict,
        /// so a value exactly halfway between two steps goes to the upper one.
        /// </summary>
        double RoundToStep(double value, double stepSize)
        {
            double decimals = GetDecimalsFromStep(stepSize);               // Calculate decimal places from step size
            // The remainder is taken against stepSize itself, so for step 0.05 the value 1.237
            // rounds to 1.25, a multiple of 0.05.
            double remainder = value % stepSize;                        // Remainder when dividing by step size
            if (remainder == 0) return value;                           // If already a multiple of step size, return value

            double floorValue = value - remainder;                      // Round down to the nearest step
            double ceilingValue = floorValue + stepSize;                   // Round up to the next step

            // Return the closest value
            return (remainder < ceilingValue - value) ? floorValue : ceilingValue;
        }
        
        /// <summary>
        /// Converts a step size (e.g., 0.01 or 0.001) to its decimal places.
        /// </summary>
        /// <param name="stepSize">The step size (e.g., 0.01, 0.001).</param>
        /// <returns>Decimal places for rounding (e.g., 0.01 for 2 decimals).</returns>
        double GetDecimalsFromStep(double stepSize)
        {
            // This custom format prints up to 19 fractional digits with no trailing zeros and no
            // exponent. The invariant culture keeps the decimal separator a dot whatever the
            // machine's locale.
            string stepStr = stepSize.ToString("0.###################", System.Globalization.CultureInfo.InvariantCulture);
            
            // A step with no fractional part, such as 1 or 5, yields a unit of 1, so values round
            // to whole numbers.
            if (!stepStr.Contains(Separators.Dot)) return 1;
            
            // The count of digits after the separator becomes the negative exponent, so a step of
            // 0.001 gives precision 3 and returns 10^-3, that is 0.001.
            int precision = stepStr.Split(SeparatorsChars.Dot)[1].Length; // Count decimals
            return Math.Pow(10, -precision);
        }
        
        /// <summary>
        /// Leverage changes are handed to SetLeverage, and its boolean result is returned
        /// unchanged.
        /// </summary>
        public override async Task<bool> ChangeInitialLeverage(Quasania.Model.Model.Instrument instrument, double leverage)
        {
            return await SetLeverage(instrument, leverage);
        }
        
        /// <summary>
        /// Posts the request as a single JSON object to the amend-algo-order endpoint.
        /// NullValueHandling.Ignore drops every unset property, so only the fields the caller
        /// filled are sent.
        /// </summary>
        public async Task<BaseCollectionResponse<OkxOrderOperationResult>> AmendAlgoOrder(OkxOrderOperationRequest request)
        {
            var serializerSettings = new JsonSerializerSettings {  NullValueHandling = NullValueHandling.Ignore };
            var httpContent = new StringContent(JsonConvert.SerializeObject(request, serializerSettings), Encoding.UTF8, "application/json");
            var res = await _apiProcessor.ProcessPostRequest<BaseCollectionResponse<OkxOrderOperationResult>>(OkxEndpoints.Account.AmendAlgoOrder(), content: httpContent);
            return res;
        }
        
        /// <summary>
        /// Uses the same serialization as AmendAlgoOrder, posted to the regular amend-order
        /// endpoint.
        /// </summary>
        public async Task<BaseCollectionResponse<OkxOrderOperationResult>> AmendOrder(OkxOrderOperationRequest request)
        {
            var serializerSettings = new JsonSerializerSettings {  NullValueHandling = NullValueHandling.Ignore };
            var httpContent = new StringContent(JsonConvert.SerializeObject(request, serializerSettings), Encoding.UTF8, "application/json");
            var res = await _apiProcessor.ProcessPostRequest<BaseCollectionResponse<OkxOrderOperationResult>>(OkxEndpoints.Account.AmendOrder(), content: httpContent);
            return res;
        }
        
        /// <summary>
        /// Unlike the other three calls, the request is wrapped in a one-element array before
        /// serialization, so the body is a JSON array holding one object.
        /// </summary>
        public async Task<BaseCollectionResponse<OkxOrderOperationResult>> CancelAlgoOrder(OkxOrderOperationRequest request)
        {
            var serializerSettings = new JsonSerializerSettings {  NullValueHandling = NullValueHandling.Ignore };
            var httpContent = new StringContent(JsonConvert.SerializeObject(new []{ request }, serializerSettings), Encoding.UTF8, "application/json");
            var res = await _apiProcessor.ProcessPostRequest<BaseCollectionResponse<OkxOrderOperationResult>>(OkxEndpoints.Account.CancelAlgoOrder(), content: httpContent);
            return res;
        }
        
        /// <summary>
        /// Posts a single JSON object, with null fields left out, to the regular cancel-order
        /// endpoint.
        /// </summary>
        public async Task<BaseCollectionResponse<OkxOrderOperationResult>> CancelOrder(OkxOrderOperationRequest request)
        {
            var serializerSettings = new JsonSerializerSettings {  NullValueHandling = NullValueHandling.Ignore };
            var httpContent = new StringContent(JsonConvert.SerializeObject(request, serializerSettings), Encoding.UTF8, "application/json");
            var res = await _apiProcessor.ProcessPostRequest<BaseCollectionResponse<OkxOrderOperationResult>>(OkxEndpoints.Account.CancelOrder(), content: httpContent);
            return res;
        }

        /// <summary>
        /// Requests of any type other than CancelOrderRequest are ignored without error. The
        /// response of the cancel call is not inspected, so only an OkxException thrown during the
        /// call signals failure.
        /// </summary>
        public override async Task CancelOrder(IRequest request)
        {
            try
            {
                if (request is CancelOrderRequest cancelOrderRequest)
                {
                    var order = cancelOrderRequest.Order;
                    
                    // Sets the fields common to both cancel paths. Margin accounts map to cross
                    // trade mode and every other account type to isolated. Side and position side
                    // are the lower-cased enum names.
                    var operationRequest = new OkxOrderOperationRequest()
                    {
                        InstrumentId = order.Instrument.Symbol,
                        Side = order.OrderAction.ToString().ToLower(),
                        TradeMode = order.AccountType == AccountType.Margin ? "cross" : "isolated",
                        PositionSide = order.HistoricalOrderDirection.ToString().ToLower(),
                    };

                    // Stop orders, which CreateOrderAsync places as algo orders, are cancelled by
                    // AlgoId and AlgoClientOrderId on the algo endpoint. All other types use
                    // OrderId and ClientOrderId plus the mapped order type.
                    if (order.OrderType is OrderType.StopMarket or OrderType.StopLimit)
                    {
                        operationRequest.AlgoId = order.Sid;
                        operationRequest.AlgoClientOrderId = order.Guid;
                        await CancelAlgoOrder(operationRequest);
                    }
                    else
                    {
                        operationRequest.OrderId = order.Sid;
                        operationRequest.ClientOrderId = order.Guid;
                        operationRequest.OrderType = GetOkxOrderType(order.OrderType);
                        await CancelOrder(operationRequest);
                    }
                }
            }
            catch (OkxException exception)
            {
                // Only OkxException is caught. It is replaced by a general Exception whose message
                // puts the OKX message and its ErrorDetails on separate lines, and other exception
                // types pass through unchanged.
                throw new Exception(@$"{exception.Message}{Environment.NewLine}{exception.ErrorDetails}");
            }
        }
    }
}
