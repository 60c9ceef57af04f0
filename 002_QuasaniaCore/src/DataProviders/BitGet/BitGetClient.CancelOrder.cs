/*
 * Cancels an order on BitGet and sets futures leverage. CancelOrder picks one of several signed
 * POST calls from the instrument type, the margin flag and the order type. Each call builds a
 * request model, serializes it once to compact JSON, signs that exact string with the timestamp,
 * HTTP method, path and query through GetSignature, then posts it through _apiProcessor expecting
 * HTTP 200. The cancel calls return nothing, so callers learn of a failure only through an
 * exception, which SetLeverage turns into false.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.BitGet
{
    public partial class BitGetClient : CommonClient
    {
        /// <summary>
        /// Any request that is not a CancelOrderRequest falls through with no call and no error.
        /// </summary>
        public override async Task CancelOrder(IRequest request)
        {
            if (request is CancelOrderRequest req)
            {
                // The type is upper-cased before comparing, so "spot" and "Spot" both take the
                // spot branch. Every other type, whatever its text, takes the futures branch.
                if (req.Order.Instrument.Type.ToUpper() == "SPOT")
                {
                    // The margin flag is checked before the order type, so a margin order is
                    // always cancelled as a cross-margin order. For example, a margin stop order
                    // never reaches the price-triggered spot call.
                    if (req.Order.IsMargin)
                        await PostCancelMarginCrossOrder(req.Order.Guid, req.Order.Instrument.Symbol);
                    else if (req.Order.OrderType == OrderType.Limit || req.Order.OrderType == OrderType.Market)
                        await PostCancelSpotOrder(req.Order.Guid, req.Order.Instrument.Symbol);
                    else
                        await PostCancelSpotPriceTriggeredOrder(req.Order.Guid);
                }
                else
                {
                    // Only limit and market orders are cancelled as regular orders; every other
                    // order type is taken to be a trigger (plan) order.
                    if (req.Order.OrderType == OrderType.Limit || req.Order.OrderType == OrderType.Market)
                        await CancelFuturesLimitOrder(req.Order.Guid, req.Order.Instrument.Symbol);
                    else
                        await PostCancelFuturesOrder(req.Order.Instrument.Symbol, req.Order.Guid);
                }
            }
        }
        /// <summary>
        /// Leverage is always set for USDT futures, with SettleCoin as the margin coin, whatever
        /// instrument is passed.
        /// </summary>
        public async Task<bool> SetLeverage(Instrument instrument, Double leverage)
        {
            ChangeLeverageRequest request = new ChangeLeverageRequest()
            {
                Symbol = instrument.Symbol,
                ProductType = BitGetFuturesProductType.UsdtFutures,
                MarginCoin = SettleCoin,
                Leverage = leverage
            };
            // True means only that ChangeLeverage finished without throwing. The contents of the
            // response wrapper are not inspected.
            try
            {
                await ChangeLeverage(request);
                return true;
            }
            catch
            {
                // Any exception is reported as false, whether it comes from serialization, signing
                // or the HTTP call, and its details are dropped.
                return false;
            }
        }
        public async Task<BitGetResponseWrapper<AccountResponse>> ChangeLeverage(ChangeLeverageRequest request)
        {
            // The two arguments to the endpoint factory are passed the same way by every call in
            // this file.
            var endpoint = BitGetEndpoints.ChangeLeverage(null, false);
            // The timestamp is in Unix milliseconds. The same value is signed and sent as a
            // string, so both must come from this one variable.
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

            // The body is serialized only once, so the signed text and the sent text match byte
            // for byte. Re-serializing between these steps could break the signature.
            string requestJson = JsonConvert.SerializeObject(request, Formatting.None);
            // The query part of the URI is signed separately from the path. Any query on the
            // endpoint therefore becomes part of the signature.
            var signature = GetSignature(timestamp, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, requestJson);
            // 200 is passed as the expected status. The typed wrapper goes back to the caller
            // unchanged.
            var response = await _apiProcessor.ProcessPostRequest<BitGetResponseWrapper<AccountResponse>>(endpoint, (int)HttpStatusCode.OK,
                new StringContent(requestJson, Encoding.UTF8, "application/json"),
                timestamp.ToString(), signature);

            return response;
        }

        public async Task PostCancelMarginCrossOrder(string clientOid, string symbol)
        {
            // The cross-margin cancel names the order by client order id and symbol. No exchange
            // order id is sent.
            var endpoint = BitGetEndpoints.CancelCrossMarginOrder(null, false);
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            Quasania.Core.DataProviders.BitGet.Models.Request.CancelMarginCrossRequest request = new Quasania.Core.DataProviders.BitGet.Models.Request.CancelMarginCrossRequest()
            {
                ClientOid = clientOid,
                Symbol = symbol
            };
            string requestJson = JsonConvert.SerializeObject(request, Formatting.None);
            var signature = GetSignature(timestamp, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, requestJson);
            var response = await _apiProcessor.ProcessPostRequest<BitGetResponseWrapper<OrderIdsResponse>>(endpoint, (int)HttpStatusCode.OK,
                new StringContent(requestJson, Encoding.UTF8, "application/json"),
                timestamp.ToString(), signature);
        }

        public async Task PostCancelSpotOrder(string clientOid, string symbol)
        {
            // Limit and market spot orders are cancelled by client order id and symbol, the same
            // pair the margin call uses.
            var endpoint = BitGetEndpoints.CancelSpotOrder(null, false);
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            Quasania.Core.DataProviders.BitGet.Models.Request.CancelSpotOrderRequest request = new Quasania.Core.DataProviders.BitGet.Models.Request.CancelSpotOrderRequest()
            {
                ClientOid = clientOid,
                Symbol = symbol
            };
            string requestJson = JsonConvert.SerializeObject(request, Formatting.None);
            var signature = GetSignature(timestamp, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, requestJson);
            var response = await _apiProcessor.ProcessPostRequest<BitGetResponseWrapper<OrderIdsResponse>>(endpoint, (int)HttpStatusCode.OK,
                new StringContent(requestJson, Encoding.UTF8, "application/json"),
                timestamp.ToString(), signature);
        }

        /// <summary>
        /// The parameters come in the order symbol, then clientOid, the reverse of the other cancel
        /// methods. The call in CancelOrder passes them in this order.
        /// </summary>
        private async Task PostCancelFuturesOrder(string symbol, string clientOid)
        {
            var endpoint = BitGetEndpoints.CancelFuturesPriceTriggeredOrder(null, false);
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // The plan-order cancel takes a list of ids. Here it holds exactly one entry, with
            // OrderId left empty, so the order is named by ClientOid alone. The product type is
            // fixed to USDT futures.
            Quasania.Core.DataProviders.BitGet.Models.Request.CancelFuturesPriceTriggeredOrderRequest request = new Quasania.Core.DataProviders.BitGet.Models.Request.CancelFuturesPriceTriggeredOrderRequest()
            {
                Symbol = symbol,
                ProductType = BitGetFuturesProductType.UsdtFutures,
                OrderIdList = new List<Quasania.Core.DataProviders.BitGet.Models.Request.OrderIdListItem>()
                { new Quasania.Core.DataProviders.BitGet.Models.Request.OrderIdListItem(){ ClientOid = clientOid, OrderId = string.Empty } }

            };
            string requestJson = JsonConvert.SerializeObject(request, Formatting.None);
            var signature = GetSignature(timestamp, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, requestJson);
            var response = await _apiProcessor.ProcessPostRequest<BitGetResponseWrapper<Quasania.Core.DataProviders.BitGet.Models.Response.CancelFuturesPriceTriggeredOrderResponse>>(endpoint, (int)HttpStatusCode.OK,
                new StringContent(requestJson, Encoding.UTF8, "application/json"),
                timestamp.ToString(), signature);
        }

        /// <summary>
        /// Unlike the other spot cancels, this one sends no symbol. The client order id is the only
        /// field set on the request.
        /// </summary>
        private async Task PostCancelSpotPriceTriggeredOrder(string clientOid)
        {
            var endpoint = BitGetEndpoints.CancelSpotPriceTriggeredOrder(null, false);
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            Quasania.Core.DataProviders.BitGet.Models.Request.CancelSpotPriceTriggeredOrderRequest request = new Quasania.Core.DataProviders.BitGet.Models.Request.CancelSpotPriceTriggeredOrderRequest()
            {
                ClientOid = clientOid

            };
            // Serializing, signing and posting follow the same order as the other calls, and the
            // body string is shared between the signature and the StringContent.
            string requestJson = JsonConvert.SerializeObject(request, Formatting.None);
            var signature = GetSignature(timestamp, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, requestJson);
            var response = await _apiProcessor.ProcessPostRequest<BitGetResponseWrapper<Quasania.Core.DataProviders.BitGet.Models.Response.CancelSpotPriceTriggeredOrderResponse>>(endpoint, (int)HttpStatusCode.OK,
                new StringContent(requestJson, Encoding.UTF8, "application/json"),
                timestamp.ToString(), signature);
        }
    }
}
