/*
 * Builds the EndpointData for BitGet v2 REST calls and for the two WebSocket streams, creating a
 * new object on every call. Public market-data endpoints use the two-argument constructor with
 * security NONE. Account, order and leverage endpoints use object initialisers that set Signed and
 * an explicit GET or POST; the client reads that method, the path and the query when signing.
 * Parameters are either placed raw into the URI or, for candles and account settings, turned into
 * a query string by CreateQueryString, which serialises the request with the shared JSON settings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitGet
{
    public static class BitGetEndpoints
    {
        /// <summary>
        /// Every REST path is appended to this v2 root, so "/spot/trade/place-order" becomes the
        /// full request URI, and changing the root moves all REST calls at once.
        /// </summary>
        private const string _restBaseUrl = "https://api.bitget.com/api/v2";

        /// <summary>
        /// The stream URIs are used as they stand, with no path or query appended, and both the
        /// public and private stream are returned with security NONE.
        /// </summary>
        private const string _publicStreamBaseUrl = "wss://ws.bitget.com/v2/ws/public";
        private const string _privateStreamBaseUrl = "wss://ws.bitget.com/v2/ws/private";

        public static EndpointData GetSpotSymbols(bool isTestMode = false)
        {
            var endpointData = new EndpointData(new Uri($"{_restBaseUrl}/spot/public/symbols"), EndpointSecurityType.NONE);
            return endpointData;
        }

        /// <summary>
        /// product goes into the query without URL encoding, so it must already be a URL-safe
        /// string. The same holds for the productType and symbol parameters interpolated further
        /// down.
        /// </summary>
        public static EndpointData GetFuturesSymbols(string product, bool isTestMode = false)
        {
            var endpointData = new EndpointData(new Uri($"{_restBaseUrl}/mix/market/contracts?productType={product}"), EndpointSecurityType.NONE);
            return endpointData;
        }

        public static EndpointData GetSpotTickers(bool isTestMode = false)
        {
            var endpointData = new EndpointData(new Uri($"{_restBaseUrl}/spot/market/tickers"), EndpointSecurityType.NONE);
            return endpointData;
        }

        public static EndpointData GetFuturesTickers(string product, bool isTestMode = false)
        {
            var endpointData = new EndpointData(new Uri($"{_restBaseUrl}/mix/market/tickers?productType={product}"), EndpointSecurityType.NONE);
            return endpointData;
        }

        /// <summary>
        /// With a null request, the ?. operator yields null, which interpolates as an empty string.
        /// The URI then ends in a bare "?", and CreateQueryString's null check is never reached.
        /// </summary>
        public static EndpointData GetSpotCandleSticks(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData(new Uri($"{_restBaseUrl}/spot/market/candles?{request?.CreateQueryString()}"), EndpointSecurityType.NONE);
            return endpointData;
        }

        public static EndpointData GetFuturesCandleSticks(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData(new Uri($"{_restBaseUrl}/mix/market/candles?{request?.CreateQueryString()}"), EndpointSecurityType.NONE);
            return endpointData;
        }

        /// <summary>
        /// This URI has an empty Uri.Query, so a signed request built from it signs only the
        /// method, the path and any body.
        /// </summary>
        public static EndpointData GetSpotAssets(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/spot/account/assets"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Get,
            };
            return endpointData;
        }

        public static EndpointData GetFuturesAssets(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/mix/account/accounts"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Get,
            };
            return endpointData;
        }

        public static EndpointData GetCrossMarginAssets(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/margin/crossed/account/assets"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Get,
            };
            return endpointData;
        }

        /// <summary>
        /// The productType query here is part of Uri.Query, so it also becomes part of what the
        /// client signs for this request.
        /// </summary>
        public static EndpointData GetPositions(IRequest request, string product, string coin = null, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/mix/position/single-position?productType={product}"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Get,
            };
            return endpointData;
        }

        public static EndpointData GetSpotOrders(IRequest request = null, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/spot/trade/open-orders"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Get,
            };
            return endpointData;
        }

        public static EndpointData GetSpotMarginOrders(IRequest request, string symbol, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/margin/crossed/open-orders?symbol={symbol}"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Get,
            };
            return endpointData;
        }

        /// <summary>
        /// Unlike its signed neighbours, this margin endpoint is marked NONE while still using GET,
        /// so requests to it are sent unsigned.
        /// </summary>
        public static EndpointData GetSpotMarginCurrencies(IRequest request = null, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/margin/crossed/tier-data"),
                SecurityType = EndpointSecurityType.NONE,
                HttpMethod = HttpMethod.Get,
            };
            return endpointData;
        }

        public static EndpointData GetSpotPriceTriggeredOrders(IRequest request = null, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/spot/trade/current-plan-order"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Get,
            };
            return endpointData;
        }

        public static EndpointData GetFuturesOrders(IRequest request, string productType, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/mix/order/orders-pending?productType={productType}"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Get,
            };
            return endpointData;
        }

        /// <summary>
        /// planType is fixed to normal_plan in the URI, so only that plan type is asked for.
        /// </summary>
        public static EndpointData GetFuturesPriceTriggeredOrders(IRequest request, string productType, string coin = null, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/mix/order/orders-plan-pending?productType={productType}&planType=normal_plan"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Get,
            };
            return endpointData;
        }

        public static EndpointData CreateSpotOrder(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/spot/trade/place-order"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Post,
            };
            return endpointData;
        }

        /// <summary>
        /// SubmitSpotPriceTriggeredOrder calls this with a null request and posts its own signed
        /// JSON body to this path.
        /// </summary>
        public static EndpointData CreateSpotPriceTriggeredOrder(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/spot/trade/place-plan-order"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Post,
            };
            return endpointData;
        }

        public static EndpointData CreateFuturesOrder(IRequest request = null, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/mix/order/place-order"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Post,
            };
            return endpointData;
        }

        public static EndpointData CreateFuturesPriceTriggeredOrder(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/mix/order/place-plan-order"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Post,
            };
            return endpointData;
        }

        public static EndpointData CreateCrossMarginOrder(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/margin/crossed/place-order"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Post,
            };
            return endpointData;
        }

        /// <summary>
        /// This is a POST to the batch cancel path; the caller supplies the body when posting.
        /// </summary>
        public static EndpointData CancelCrossMarginOrder(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/margin/crossed/batch-cancel-order"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Post,
            };
            return endpointData;
        }

        /// <summary>
        /// This points at the exchange's plain cancel path.
        /// </summary>
        public static EndpointData CancelSpotOrder(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/spot/trade/cancel-order"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Post,
            };
            return endpointData;
        }

        /// <summary>
        /// This points at the plan-order cancel path.
        /// </summary>
        public static EndpointData CancelSpotPriceTriggeredOrder(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/spot/trade/cancel-plan-order"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Post,
            };
            return endpointData;
        }

        public static EndpointData CancelFuturesOrder(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/mix/order/cancel-order"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Post,
            };
            return endpointData;
        }

        public static EndpointData CancelFuturesPriceTriggeredOrder(IRequest request, bool isTestMode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/mix/order/cancel-plan-order"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Post,
            };
            return endpointData;
        }

        /// <summary>
        /// This calls CreateQueryString without ?., so a null request reaches that method's null
        /// check and throws, instead of producing a bare "?".
        /// </summary>
        public static EndpointData GetAccountDetails(IRequest request, bool isTestNode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/account/settings?{request.CreateQueryString()}"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Get,
            };
            return endpointData;
        }

        public static EndpointData ChangeLeverage(IRequest request, bool isTestNode = false)
        {
            var endpointData = new EndpointData
            {
                Uri = new Uri($"{_restBaseUrl}/mix/account/set-leverage"),
                SecurityType = EndpointSecurityType.Signed,
                HttpMethod = HttpMethod.Post,
            };
            return endpointData;
        }

        public static EndpointData GetPublicStream(bool isTest, bool isOrderBook)
        {
            var endpointData = new EndpointData(new Uri(_publicStreamBaseUrl), EndpointSecurityType.NONE);
            return endpointData;
        }

        public static EndpointData GetPrivateStream(bool isTest)
        {
            var endpointData = new EndpointData(new Uri(_privateStreamBaseUrl), EndpointSecurityType.NONE);
            return endpointData;
        }

        /// <summary>
        /// These settings are shared by CreateQueryString. Property names become camelCase query
        /// keys, null properties are left out of the JSON, and floats read back as decimal keep the
        /// digits that were written. Indented formatting does not affect the result, because the
        /// JSON is parsed again.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Decimal
        };

        /// <summary>
        /// Round-trips the request through JSON to get its properties as serialised (camelCase,
        /// nulls dropped, Json attributes applied). It then joins them as name=value pairs with
        /// "&amp;" in serialised order. Only the values are URL-encoded; the names are used as the
        /// resolver produced them. For example, a request with Symbol = "BTC USDT" and Limit = null
        /// gives "symbol=BTC+USDT".
        /// </summary>
        private static string CreateQueryString(this IRequest request)
        {
            if (request == null)
            {
                throw new Exception("request parameter is null");
            }

            var json = JsonConvert.SerializeObject(request, _jsonSerializerSettings);
            // The cast requires the request to serialise to a JSON object; any other JSON shape
            // makes it throw.
            var dictionary = (JObject)JsonConvert.DeserializeObject(json, _jsonSerializerSettings);

            // A nested object or array value is written as its JSON text through ToString, not
            // expanded into separate keys.
            var queryString = string.Join("&", dictionary.Children().Cast<JProperty>().Where(p => p.Value != null).Select(p => p.Name + "=" + WebUtility.UrlEncode(p.Value.ToString())));

            return queryString;
        }
    }
}
