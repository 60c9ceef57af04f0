/*
 * Builds the EndpointData values (absolute URI, security type and, for most order and account
 * calls, a market name) that the provider uses to reach the exchange's spot and futures REST APIs
 * and its WebSocket streams. Each builder is a static method. It picks a host constant by
 * KucoinMarketType, appends a path-prefix field and a versioned path, and interpolates caller
 * values into the path or query. The nested static classes share only these constants, the mutable
 * prefix fields and the serializer settings. Request objects become query strings through
 * GetUrlQueryParams, whose output depends on those settings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.Enums;

namespace Quasania.Core.DataProviders.Kucoin
{
    public class KucoinEndpoints
    {
        /// <summary>
        /// Used only for the serialize-then-parse round trip in GetUrlQueryParams.
        /// CamelCasePropertyNamesContractResolver turns a Symbol property into the query key
        /// "symbol". NullValueHandling.Ignore drops null properties before they can reach the URL.
        /// FloatParseHandling.Decimal re-reads numbers as decimal, not double, so a value such as
        /// 0.1 is printed back as "0.1". Indented formatting only shapes the intermediate JSON text
        /// and never reaches the query.
        /// </summary>
        private static readonly JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings()
        {
            Formatting = Formatting.Indented,
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Decimal
        };

        /// <summary>
        /// Host roots with no trailing path. Builders concatenate one of the prefix fields directly
        /// after them, so a trailing slash here would produce "//api" in every URI.
        /// </summary>
        private const string _apiSpotUrl = "https://api.kucoin.com";
        private const string _apiFutureUrl = "https://api-futures.kucoin.com";
        private const string _apiSpotBaseUrl = "https://api.kucoin.com/api";
        /// <summary>
        /// Stream hosts are used as the whole base of a stream URI, with "?token=..." appended
        /// directly. GetPrivateStream uses the first host for Spot, and GetPublicStream uses the
        /// second for Spot.
        /// </summary>
        private const string _webSocketApiUrl = "wss://ws-api.kucoin.com";
        private const string _webSocketPublicUrl = "wss://ws-api-spot.kucoin.com";
        private const string _webSocketFuturesUrl = "wss://ws-api-futures.kucoin.com";

        /// <summary>
        /// These prefixes are static but not readonly, so assigning one at runtime changes every
        /// URI built afterwards, in all nested classes. Both currently hold the same value, so a
        /// builder's choice between them does not change its output.
        /// </summary>
        private static string _apiUrl = "/api";
        private static string _apiSecondaryUrl = "/api";
        /// <summary>
        /// Despite its name, this holds the futures stream host. Both GetPublicStream and
        /// GetPrivateStream return it for any market type other than Spot.
        /// </summary>
        private static string _webSocketPrivateUrl = "wss://ws-api-futures.kucoin.com";

        /// <summary>
        /// Builds an unprefixed query string from a request's public properties. It serializes the
        /// request with the shared settings, parses the JSON back into a JObject, and joins
        /// name=value pairs with '&amp;'. For example, a request with Symbol "BTC-USDT" and Type
        /// "1min" gives "symbol=BTC-USDT&amp;type=1min". Pair order follows serialization order.
        /// Names are not encoded. A request whose properties are all null yields an empty string.
        /// </summary>
        private static string GetUrlQueryParams(IRequest request)
        {
            // A null request fails here with a plain Exception, before any serialization happens.
            if (request == null) throw new Exception("url paramiters error");

            // The cast requires the request to serialize to a JSON object; any other JSON shape
            // throws InvalidCastException. Serialization uses the runtime type, so properties
            // declared only on a derived request class are included.
            JObject paramObj = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(request, jsonSerializerSettings), jsonSerializerSettings);
            // Null properties were already removed by the settings, so this filter rarely drops
            // anything. WebUtility.UrlEncode turns a space into '+' and '/' into "%2F". A nested
            // object value is written as its JSON text and then encoded.
            var values = paramObj.Children().Cast<JProperty>().Where(i => i.Value != null).Select(i => $"{i.Name}={System.Net.WebUtility.UrlEncode(i.Value.ToString())}");
            return string.Join("&", values);
        }

        /// <summary>
        /// A null request throws. Any other request yields an empty string, whatever properties it
        /// has.
        /// </summary>
        private static string GetRequestBody(IRequest request)
        {
            if (request == null) throw new Exception("request error");

            return string.Empty;
        }

        /// <summary>
        /// Builders for public market data. All of them return EndpointSecurityType.None. Futures
        /// and Spot get separate paths, and any other market type falls through to the futures URI.
        /// </summary>
        public static class General
        {
            /// <summary>
            /// Spot lists symbols under v2 using _apiSecondaryUrl, while futures lists active
            /// contracts under v1.
            /// </summary>
            public static EndpointData AllSymbol(KucoinMarketType mt)
            {
                if (mt == KucoinMarketType.Futures)
                {
                    return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/contracts/active"), EndpointSecurityType.None, false);
                }
                else if (mt == KucoinMarketType.Spot)
                {
                    return new EndpointData(new Uri($"{_apiSpotUrl}{_apiSecondaryUrl}/v2/symbols"), EndpointSecurityType.None, false);
                }

                // A KucoinMarketType value other than Futures or Spot gets the same URI as
                // Futures.
                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/contracts/active"), EndpointSecurityType.None, false);
            }
            public static EndpointData AllTickers(KucoinMarketType mt)
            {
                if (mt == KucoinMarketType.Futures) 
                {
                    return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/allTickers"), EndpointSecurityType.None, false);
                }
                else if (mt == KucoinMarketType.Spot) 
                {
                    return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/market/allTickers"), EndpointSecurityType.None, false);
                }

                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/allTickers"), EndpointSecurityType.None, false);
            }
            /// <summary>
            /// The ticker is inserted without URL encoding. For example, Spot with "BTC-USDT"
            /// yields ".../api/v1/market/orderbook/level1?symbol=BTC-USDT".
            /// </summary>
            public static EndpointData TickerInfo(KucoinMarketType mt, string ticker)
            {
                if (mt == KucoinMarketType.Futures)
                {
                    return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/ticker?symbol={ticker}"), EndpointSecurityType.None, false);
                }
                else if (mt == KucoinMarketType.Spot)
                {
                    return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/market/orderbook/level1?symbol={ticker}"), EndpointSecurityType.None, false);
                }

                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/ticker?symbol={ticker}"), EndpointSecurityType.None, false);
            }
            /// <summary>
            /// Futures puts the symbol in the path, while Spot passes it as a query parameter to
            /// the market stats path.
            /// </summary>
            public static EndpointData SymbolInfo(KucoinMarketType mt, string symbol)
            {
                if (mt == KucoinMarketType.Futures)
                {
                    return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/contracts/{symbol}"), EndpointSecurityType.None, false);
                }
                else if (mt == KucoinMarketType.Spot)
                {
                    return new EndpointData(new Uri($"{_apiSpotUrl}{_apiSecondaryUrl}/v1/market/stats?symbol={symbol}"), EndpointSecurityType.None, false);
                }

                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/contracts/{symbol}"), EndpointSecurityType.None, false);
            }
            /// <summary>
            /// The query string from the request is appended after a '?'.
            /// </summary>
            public static EndpointData CandleSticks(IRequest request)
            {
                // A null request throws inside GetUrlQueryParams. A request with every property
                // null gives an empty string, leaving the URI ending in a bare '?'.
                var req = GetUrlQueryParams(request);

                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/market/orderbook/level1?{req}"), EndpointSecurityType.None, false);
            }
            /// <summary>
            /// Both markets use the same timestamp path, and only the host differs.
            /// </summary>
            public static EndpointData TestConnectivity(KucoinMarketType mt, bool isTestMode)
            {
                if (mt == KucoinMarketType.Futures)
                {
                    return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/timestamp"), EndpointSecurityType.None, false);
                }
                else if (mt == KucoinMarketType.Spot)
                {
                    return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/timestamp"), EndpointSecurityType.None, false);
                }

                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/timestamp"), EndpointSecurityType.None, false);
            }
        }

        /// <summary>
        /// Builders for the order-book snapshot, the stream connection tokens and the stream URIs
        /// themselves. The stream builders take the token as a plain string and insert it
        /// unencoded.
        /// </summary>
        public static class WebSocket
        {
            /// <summary>
            /// For Futures, isPrivate is not consulted and the public futures depth path is
            /// returned. For Spot, isPrivate changes only the security type to Private; the URI is
            /// identical in both cases.
            /// </summary>
            public static EndpointData GetOrderBookLevelTwo(KucoinMarketType type, string symbol, bool isPrivate = false)
            {
                if (type == KucoinMarketType.Futures)
                {
                    return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/order/depth/{symbol}"), EndpointSecurityType.None, false);
                }

                if (isPrivate)
                {
                    return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v2/market/level2/{symbol}"), EndpointSecurityType.Private, false);
                }

                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v2/market/level2/{symbol}"), EndpointSecurityType.None, false);
            }
            /// <summary>
            /// The socket id is appended after '&amp;' as a bare Guid in its default hyphenated
            /// form, with no key name. The result looks like "?token=T&amp;" followed by the
            /// 36-character Guid.
            /// </summary>
            public static EndpointData GetPublicStream(KucoinMarketType type, string token, Guid websoketId)
            {
                if (type == KucoinMarketType.Spot)
                {
                    return new EndpointData(new Uri($"{_webSocketPublicUrl}?token={token}&{websoketId}"), EndpointSecurityType.None, false);
                }

                return new EndpointData(new Uri($"{_webSocketPrivateUrl}?token={token}&{websoketId}"), EndpointSecurityType.None, false);
            }

            /// <summary>
            /// The token request needs no signing, so its security type is None.
            /// </summary>
            public static EndpointData GetPublicToken(KucoinMarketType type)
            {
                if (type == KucoinMarketType.Spot)
                {
                    return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/bullet-public"), EndpointSecurityType.None, false);
                }

                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/bullet-public"), EndpointSecurityType.None, false);
            }

            /// <summary>
            /// Same paths as GetPublicToken but with "private" and marked Private, so the caller
            /// must sign the token request.
            /// </summary>
            public static EndpointData GetPrivateToken(KucoinMarketType type)
            {
                if (type == KucoinMarketType.Spot)
                {
                    return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/bullet-private"), EndpointSecurityType.Private, false);
                }

                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/bullet-private"), EndpointSecurityType.Private, false);
            }

            /// <summary>
            /// The stream URI is marked None even here. Only the host choice for Spot and the token
            /// passed in distinguish it from GetPublicStream. For non-Spot types both stream
            /// builders return the same host.
            /// </summary>
            public static EndpointData GetPrivateStream(KucoinMarketType type, string token, Guid websoketId)
            {
                if (type == KucoinMarketType.Spot)
                {
                    return new EndpointData(new Uri($"{_webSocketApiUrl}?token={token}&{websoketId}"), EndpointSecurityType.None, false);
                }

                return new EndpointData(new Uri($"{_webSocketPrivateUrl}?token={token}&{websoketId}"), EndpointSecurityType.None, false);
            }
        }

        /// <summary>
        /// Candle data, with the query string built from a typed request object.
        /// </summary>
        public static class MarketData
        {
            /// <summary>
            /// Dispatches on request.MarketType and downcasts. Futures requires a
            /// GetFutureKlinesCandleSticksRequest, and anything else requires a
            /// GetSpotKlinesCandleSticksRequest. A mismatch throws InvalidCastException, and a null
            /// request throws NullReferenceException when MarketType is read.
            /// </summary>
            public static EndpointData KlineCandlesticks(GetKlinesCandleSticksRequest request)
            {
                if (request.MarketType == KucoinMarketType.Futures)
                {
                    var req = GetUrlQueryParams((GetFutureKlinesCandleSticksRequest)request);
                    return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/kline/query?{req}"), EndpointSecurityType.None, false);
                }

                var req2 = GetUrlQueryParams((GetSpotKlinesCandleSticksRequest)request);
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/market/candles?{req2}"), EndpointSecurityType.None, false);
            }
        }

        /// <summary>
        /// Signed account and order calls, all marked Private. Most also pass null and the market
        /// name ("Spot" or "Futures", from Enum.ToString) as the last two EndpointData arguments.
        /// The balance, account, API-key and leverage builders use the three-argument form.
        /// </summary>
        public static class Account
        {
            /// <summary>
            /// Always built on the futures host. With the default currency, it ends in
            /// "account-overview?currency=USDT".
            /// </summary>
            public static EndpointData GetAccountOverview(string currency = "USDT")
            {
                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/account-overview?currency={currency}"), EndpointSecurityType.Private, false);
            }

            /// <summary>
            /// With the defaults, the query is "status=active&amp;pageSize=1000&amp;currentPage=1".
            /// Status is inserted unencoded, so any value is accepted here.
            /// </summary>
            public static EndpointData GetFutureOrders(int currentPage = 1, string status = "active", int pageSize = 1000)
            {
                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/orders?status={status}&pageSize={pageSize}&currentPage={currentPage}"), EndpointSecurityType.Private, false, null, KucoinMarketType.Futures.ToString());
            }

            /// <summary>
            /// The status is fixed to active, and only the symbol varies.
            /// </summary>
            public static EndpointData GetOpenSpotOrders(string symbol)
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/orders?symbol={symbol}&status=active"), EndpointSecurityType.Private, false, null, KucoinMarketType.Spot.ToString());
            }

            /// <summary>
            /// The currency is fixed to USDT in the query and cannot be changed by the caller.
            /// </summary>
            public static EndpointData GetPositionsList()
            {
                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/positions?currency=USDT"), EndpointSecurityType.Private, false, null, KucoinMarketType.Futures.ToString());
            }

            public static EndpointData GetSymbolsWitOpenSpotOrders()
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/hf/orders/active/symbols"), EndpointSecurityType.Private, false, null, KucoinMarketType.Spot.ToString());
            }

            /// <summary>
            /// The check order decides the path. Under Futures, testMode wins first. Then isMargin
            /// selects the spot host's margin paths, though these are still tagged with "Futures".
            /// Then StopMarket or StopLimit selects the stop path. Spot reads only testMode and
            /// chooses between the hf test and live paths. For example, Futures with StopLimit and
            /// both flags false gives ".../v1/orders/stop".
            /// </summary>
            public static EndpointData CreateOrder(KucoinMarketType type, OrderType orderType, bool testMode = false, bool isMargin = false)
            {
                if (type == KucoinMarketType.Futures) 
                {
                    if (testMode)
                        return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/orders/test"), EndpointSecurityType.Private, false, null, type.ToString());

                    if (isMargin)
                    {
                        if (orderType == OrderType.StopMarket || orderType == OrderType.StopLimit)
                            return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/margin/order/stop"), EndpointSecurityType.Private, false, null, type.ToString());

                        return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/margin/order"), EndpointSecurityType.Private, false, null, type.ToString());
                    }

                    if (orderType == OrderType.StopMarket || orderType == OrderType.StopLimit)
                        return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/orders/stop"), EndpointSecurityType.Private, false, null, type.ToString());

                    return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/orders"), EndpointSecurityType.Private, false, null, type.ToString());
                }

                if (testMode)
                    return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/hf/orders/test"), EndpointSecurityType.Private, false, null, type.ToString());

                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/hf/orders"), EndpointSecurityType.Private, false, null, type.ToString());
            }

            /// <summary>
            /// For Spot, isMargin and then the stop-type check select one of four paths, each
            /// carrying "?symbol=". Futures returns one path keyed only by the client id, without
            /// reading orderType, symbol or isMargin. Both ids are inserted unencoded.
            /// </summary>
            public static EndpointData CancelOrderByClientOid(KucoinMarketType type, OrderType orderType, string clientOid, string symbol, bool isMargin = false)
            {
                if (type == KucoinMarketType.Spot)
                {
                    if (isMargin)
                    {
                        if (orderType == OrderType.StopMarket || orderType == OrderType.StopLimit)
                            return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v3/hf/margin/order/stop/client-order/{clientOid}?symbol={symbol}"), EndpointSecurityType.Private, false, null, type.ToString());

                        return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v3/hf/margin/orders/client-order/{clientOid}?symbol={symbol}"), EndpointSecurityType.Private, false, null, type.ToString());
                    }

                    if (orderType == OrderType.StopMarket || orderType == OrderType.StopLimit)
                        return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/hf/orders/stop/client-order/{clientOid}?symbol={symbol}"), EndpointSecurityType.Private, false, null, type.ToString());

                    return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/hf/orders/client-order/{clientOid}?symbol={symbol}"), EndpointSecurityType.Private, false, null, type.ToString());
                }

                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/orders/client-order/{clientOid}"), EndpointSecurityType.Private, false, null, type.ToString()); ;
            }

            /// <summary>
            /// For spot margin, stop and non-stop orders map to the same v3 path. Plain spot stop
            /// orders add an "orderId/" segment before the id.
            /// </summary>
            public static EndpointData CancelOrderByOid(KucoinMarketType type, OrderType orderType, string orderId, string symbol, bool isMargin = false)
            {
                if (type == KucoinMarketType.Spot)
                {
                    if (isMargin)
                    {
                        if (orderType == OrderType.StopMarket || orderType == OrderType.StopLimit)
                            return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v3/hf/margin/orders/{orderId}?symbol={symbol}"), EndpointSecurityType.Private, false, null, type.ToString());

                        return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v3/hf/margin/orders/{orderId}?symbol={symbol}"), EndpointSecurityType.Private, false, null, type.ToString());
                    }

                    if (orderType == OrderType.StopMarket || orderType == OrderType.StopLimit)
                        return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/hf/orders/orderId/{orderId}?symbol={symbol}"), EndpointSecurityType.Private, false, null, type.ToString());

                    // The plain spot order cancel carries the symbol, like the stop-order branch
                    // above.
                    return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/hf/orders/{orderId}?symbol={symbol}"), EndpointSecurityType.Private, false, null, type.ToString());
                }

                // The futures cancel path holds only the order id, so symbol, orderType and
                // isMargin do not affect it.
                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/orders/{orderId}"), EndpointSecurityType.Private, false, null, type.ToString()); ;
            }

            /// <summary>
            /// Uses the spot host. With the default currency, the query is "?currency=USDT".
            /// </summary>
            public static EndpointData GetAccounts(string currency = "USDT")
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/accounts?currency={currency}"), EndpointSecurityType.Private, false);
            }

            /// <summary>
            /// The account id goes into the path unencoded.
            /// </summary>
            public static EndpointData GetSpotAccount(string accountId)
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/accounts/{accountId}"), EndpointSecurityType.Private, false);
            }

            /// <summary>
            /// Takes no parameters, and the URI is fixed.
            /// </summary>
            public static EndpointData GetMarginAccounts()
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v3/margin/accounts"), EndpointSecurityType.Private, false);
            }

            /// <summary>
            /// The URI carries no order details and is the same for every call.
            /// </summary>
            public static EndpointData ModifySpotOrder()
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/hf/orders/alter"), EndpointSecurityType.Private, false, null, KucoinMarketType.Spot.ToString());
            }

            /// <summary>
            /// Spot uses the "stop-order" segment. With the defaults, the query is
            /// "pageSize=500&amp;currentPage=1".
            /// </summary>
            public static EndpointData GetSpotStopOrders(int currentPage = 1, int pageSize = 500)
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/stop-order?pageSize={pageSize}&currentPage={currentPage}"), EndpointSecurityType.Private, false, null, KucoinMarketType.Spot.ToString());
            }

            /// <summary>
            /// Futures spells the segment "stopOrders" and uses the same paging defaults as the
            /// spot builder.
            /// </summary>
            public static EndpointData GetFutureStopOrders(int currentPage = 1, int pageSize = 500)
            {
                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/stopOrders?pageSize={pageSize}&currentPage={currentPage}"), EndpointSecurityType.Private, false, null, KucoinMarketType.Futures.ToString());
            }

            /// <summary>
            /// The finished spot orders, one page of them.
            /// </summary>
            public static EndpointData GetSpotOrders(int currentPage = 1, int pageSize = 500)
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/orders?status=done&pageSize={pageSize}&currentPage={currentPage}"), EndpointSecurityType.Private, false, null, KucoinMarketType.Spot.ToString());
            }

            /// <summary>
            /// The information of the API key the request is signed with.
            /// </summary>
            public static EndpointData GetApiKeyInfo()
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v1/user/api-key"), EndpointSecurityType.Private, false);
            }

            /// <summary>
            /// Built with _apiSecondaryUrl, which currently gives the same URI as _apiUrl would.
            /// </summary>
            public static EndpointData GetFutureLeverage(string symbol)
            {
                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiSecondaryUrl}/v1/position?symbol={symbol}"), EndpointSecurityType.Private, false);
            }

            /// <summary>
            /// The URI is fixed and carries no symbol or level.
            /// </summary>
            public static EndpointData ChangeFutureLeverage()
            {
                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiSecondaryUrl}/v1/position/risk-limit-level/change"), EndpointSecurityType.Private, false);
            }

            /// <summary>
            /// Internal, so it is callable only within this assembly. This is the same futures path
            /// CancelOrderByOid returns for non-Spot types.
            /// </summary>
            internal static EndpointData GetFutureOrder(string orderId)
            {
                return new EndpointData(new Uri($"{_apiFutureUrl}{_apiUrl}/v1/orders/{orderId}"), EndpointSecurityType.Private, false, null, KucoinMarketType.Futures.ToString());
            }

            /// <summary>
            /// The trade type is fixed to MARGIN_TRADE, and only the symbol varies.
            /// </summary>
            internal static EndpointData GetMarginOrders(string symbol)
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v3/hf/margin/orders/active?symbol={symbol}&tradeType=MARGIN_TRADE"), EndpointSecurityType.Private, false, null, KucoinMarketType.Spot.ToString());
            }

            /// <summary>
            /// The v3 margin counterpart of ModifySpotOrder, likewise with no parameters in the
            /// URI.
            /// </summary>
            internal static EndpointData ModifyMarginOrder()
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v3/hf/margin/orders/alter"), EndpointSecurityType.Private, false, null, KucoinMarketType.Spot.ToString());
            }

            /// <summary>
            /// Uses the same paging defaults as GetSpotStopOrders, under the v3 hf margin path.
            /// </summary>
            internal static EndpointData GetMarginStopOrders(int currentPage = 1, int pageSize = 500)
            {
                return new EndpointData(new Uri($"{_apiSpotUrl}{_apiUrl}/v3/hf/margin/stop-order?pageSize={pageSize}&currentPage={currentPage}"), EndpointSecurityType.Private, false, null, KucoinMarketType.Spot.ToString());
            }
        }
    }
}
