/*
 * Builds the URIs and security settings for the exchange's REST and WebSocket calls, returning
 * each as an EndpointData. Nested static classes group the calls by area. Each method picks the
 * live or testnet base address, then appends a fixed path and, for request-based calls, a query
 * string that the shared ExtractParameters helper builds from the request object's JSON form. The
 * only shared fields are constant addresses and one read-only serializer settings object, so calls
 * can be made in any order. Members without a test-mode input always build a URI on the live host.
 */
using System;
using System.Linq;
using System.Net;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Quasania.Core.DataProviders.Bybit.Models.Enums;
using Quasania.Core.DataProviders.Bybit.Models.Request;
using Quasania.Core.DataProviders.Bybit.Enums;
using Quasania.Core.Enum;

namespace Quasania.Core.DataProviders.Bybit
{
    /// <summary>
    /// Holds no instance state: every member is static and returns a new EndpointData on each call,
    /// so callers can cache or discard results freely.
    /// </summary>
    public static class Endpoints
    {
        /// <summary>
        /// Used for both serializing and re-parsing in ExtractParameters. Camel-case names decide
        /// the query keys (a property named Symbol becomes "symbol"), and ignoring nulls keeps
        /// unset request properties out of the query entirely.
        /// </summary>
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.None,
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Double
        };


        /// <summary>
        /// REST host for live mode; every non-test REST URI below starts with it.
        /// </summary>
        internal const string BaseApi = "https://api.bytick.com";
        /// <summary>
        /// REST host for test mode, chosen wherever a method's isTestMode (or the request's
        /// IsTestMode) is true.
        /// </summary>
        internal const string BaseApiTest = "https://api-testnet.bytick.com";



        /// <summary>
        /// Both constants are non-null literals, so these read-only copies equal BaseApi and
        /// BaseApiTest.
        /// </summary>
        private static readonly string BaseApiEndpoint = BaseApi ?? string.Empty;
        private static readonly string BaseApiTestEndpoint = BaseApiTest ?? string.Empty;



        /// <summary>
        /// WebSocket root for live mode; the WebSocket methods add "/public/{market}" or "/private"
        /// to it.
        /// </summary>
        internal const string WebSocket1 = "wss://stream.bybit.com/realtime";
        /// <summary>
        /// WebSocket root used when isTest is true.
        /// </summary>
        internal const string WebSocketUserTest = "wss://stream-testnet.bybit.com/realtime";

        /// <summary>
        /// Turns a request object into an "a=1&amp;b=2" query string without a leading "?". Callers
        /// add the "?" and the path themselves.
        /// </summary>
        private static string ExtractParameters(IRequest request)
        {
            // A null request fails here with a plain Exception before any URI is built.
            // KlineCandlesticks relies on this ordering, since it reads request.IsTestMode only
            // after this call.
            if (request == null)
                throw new Exception("Request cannot be null");

            // Round-trips through JSON so the serializer settings, not the C# property list,
            // decide which keys appear and how they are spelled. The cast assumes the request
            // serializes to a JSON object; any other JSON shape would throw InvalidCastException.
            var json = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(request, jsonSettings), jsonSettings);
            // Keys keep their serialized order, and only values are URL-encoded. For example, {
            // Symbol = "BTC USD", Limit = 5 } gives "symbol=BTC+USD&limit=5". A request whose
            // properties are all null yields an empty string, so the URI ends in a bare "?".
            return string.Join("&", json.Children().Cast<JProperty>().Where(x => x.Value != null)
                .Select(x => $"{x.Name}={WebUtility.UrlEncode(x.Value.ToString())}"));
        }

        /// <summary>
        /// WebSocket Stream Endpoints
        /// </summary>
        public static class WebSocket
        {
            /// <summary>
            /// A symbol name in lowercase e.g btcusdt
            /// </summary>
            /// <returns></returns>
            public static EndpointData GetPublicStream(string mt, bool isTest)
            {
                var m = mt.ToLower();

                // Both branches carry no security type and the false flag; only the root differs
                // between test and live.
                return (isTest) ? 
                    new EndpointData(new Uri(WebSocketUserTest + "/public/" + m), EndpointSecurityType.None, false) 
                    : 
                    new EndpointData(new Uri(WebSocket1 + "/public/" + m), EndpointSecurityType.None, false);               
            }


            /// <summary>
            /// WebSocket Stream Endpoints
            /// </summary>
            /// <returns></returns>
            public static EndpointData GetPrivateStream(bool isTest)
            {
                // Takes no market or key, so the URI is fixed per mode: ".../realtime/private" on
                // the live or test root.
                return (isTest) ?
                    new EndpointData(new Uri(WebSocketUserTest + "/private"), EndpointSecurityType.None, false)
                    :
                    new EndpointData(new Uri(WebSocket1 + "/private"), EndpointSecurityType.None, false);
            }                   
        }

        /// <summary>
        /// User Data Stream Endpoints
        /// </summary>
        public static class UserStream
        {
            /// <summary>
            /// Shared by all three user-stream methods, so start, keep-alive and close resolve to
            /// the same path and differ only in the listenKey suffix.
            /// </summary>
            internal const string UserEndpoint = "/v2/private/wallet/balance";

            /// <summary>
            /// Builds the URI as base + path + mt.Request(), with nothing in between, so whatever
            /// that extension returns is appended directly after "balance".
            /// </summary>
            public static EndpointData StartUserDataStream(MarketType mt, bool isTestMode)
            {
                // The security type is ApiKey in both branches; only the host changes.
                if (!isTestMode)
                    return new EndpointData(new Uri(BaseApiEndpoint + UserEndpoint + mt.Request()), EndpointSecurityType.ApiKey, false);
                else
                    return new EndpointData(new Uri(BaseApiTestEndpoint + UserEndpoint + mt.Request()), EndpointSecurityType.ApiKey, false);
            }

            /// <summary>
            /// Appends "&amp;listenKey=" plus the key as is, with no URL-encoding. A null key
            /// appends nothing after the "=".
            /// </summary>
            public static EndpointData KeepAliveUserDataStream(MarketType mt, string listenKey, bool isTestMode)
            {
                // Apart from the host, this URI matches the one CloseUserDataStream builds for the
                // same inputs.
                if (!isTestMode)
                    return new EndpointData(new Uri(BaseApiEndpoint + UserEndpoint + mt.Request() + "&listenKey=" + listenKey), EndpointSecurityType.ApiKey, false);
                else
                    return new EndpointData(new Uri(BaseApiTestEndpoint + UserEndpoint + mt.Request() + "&listenKey=" + listenKey), EndpointSecurityType.ApiKey, false);
            }

            /// <summary>
            /// Produces the same URI as KeepAliveUserDataStream. Any difference between the two
            /// operations must come from how the caller sends the request.
            /// </summary>
            public static EndpointData CloseUserDataStream(MarketType mt, string listenKey, bool isTestMode)
            {
                // Host is selected the same way as in the other user-stream methods.
                if (!isTestMode)
                    return new EndpointData(new Uri(BaseApiEndpoint + UserEndpoint + mt.Request() + "&listenKey=" + listenKey), EndpointSecurityType.ApiKey, false);
                else
                    return new EndpointData(new Uri(BaseApiTestEndpoint + UserEndpoint + mt.Request() + "&listenKey=" + listenKey), EndpointSecurityType.ApiKey, false);
            }
        }


        /// <summary>
        /// General Endpoints
        /// </summary>
        public static class General
        {
            /// <summary>
            /// Base path for TestConnectivity and ServerTime. The other two constants name the
            /// symbols and tickers resources.
            /// </summary>
            internal const string GeneralEndpoint = "/v2/public";
            /// <summary>
            /// Used only by InstrumentsInfo, with a query string built from the request.
            /// </summary>
            internal const string GeneralEndpoint2 = "/v2/public/symbols";
            /// <summary>
            /// Used only by TickerInfo.
            /// </summary>
            internal const string GeneralEndpoint3 = "/v2/public/tickers";

            /// <summary>
            /// Test connectivity to the Rest API
            /// </summary>
            /// <returns></returns>
            public static EndpointData TestConnectivity(MarketType mt, bool isTestMode)
            {
                // Appends mt.Request() straight after "/v2/public" and marks the call as ApiKey.
                if (!isTestMode)
                    return new EndpointData(new Uri(BaseApiEndpoint + GeneralEndpoint + mt.Request()), EndpointSecurityType.ApiKey, false);
                else
                    return new EndpointData(new Uri(BaseApiTestEndpoint + GeneralEndpoint + mt.Request()), EndpointSecurityType.ApiKey, false);
            }

            /// <summary>
            /// Test connectivity to the Rest API and get the current server time.
            /// </summary>
            /// <returns></returns>
            public static EndpointData ServerTime
            {
                // Has no test-mode input, so it always points at the live host's
                // "/v2/public/time".
                get
                {
                    // A new EndpointData is built on every read; no instance is reused between
                    // reads.
                    return new EndpointData(new Uri(BaseApiEndpoint + GeneralEndpoint + "/time"), EndpointSecurityType.None, false);
                }
                
            }

            /// <summary>
            /// isTestMode defaults to false, so callers that omit it reach the live host.
            /// </summary>
            public static EndpointData InstrumentsInfo(IRequest request, bool isTestMode = false)
            {
                // Built before the branch, so a null request throws regardless of mode.
                var parameters = ExtractParameters(request);

                if (!isTestMode)
                    return new EndpointData(new Uri($"{BaseApiEndpoint}{GeneralEndpoint2}?{parameters}"), EndpointSecurityType.None, false);
                else
                    return new EndpointData(new Uri($"{BaseApiTestEndpoint}{GeneralEndpoint2}?{parameters}"), EndpointSecurityType.None, false);
            }

            /// <summary>
            /// Mirrors InstrumentsInfo but targets the tickers path.
            /// </summary>
            public static EndpointData TickerInfo(IRequest request, bool isTestMode = false)
            {
                // Parameters come from the request's serialized, non-null properties.
                var parameters = ExtractParameters(request);
                    
                // Host is chosen by isTestMode; the security type is None in both branches.
                if (!isTestMode)
                    return new EndpointData(new Uri($"{BaseApiEndpoint}{GeneralEndpoint3}?{parameters}"), EndpointSecurityType.None, false);
                else
                    return new EndpointData(new Uri($"{BaseApiTestEndpoint}{GeneralEndpoint3}?{parameters}"), EndpointSecurityType.None, false);
            }
        }


        /// <summary>
        /// Market Data Endpoints
        /// </summary>
        public static class MarketData
        {
            /// <summary>
            /// The same path prefix as General.GeneralEndpoint, kept as a separate constant in this
            /// class.
            /// </summary>
            internal const string MarketDataEndpoint = "/v2/public";

            /// <summary>
            /// Get OrderBook
            /// </summary>
            /// <param name="symbol"></param>
            /// <param name="limit"></param>
            /// <param name="useCache"></param>
            /// <returns></returns>
            public static EndpointData OrderBook(string symbol, int limit, bool useCache = false)
            {
                // Inserts symbol and limit without URL-encoding and always uses the live host. It
                // is the only method here that passes its useCache argument through. For example,
                // ("BTCUSD", 25) gives ".../v2/public/orderBook/L2?symbol=BTCUSD&limit=25".
                return new EndpointData(new Uri($"{BaseApiEndpoint}{MarketDataEndpoint}/orderBook/L2?symbol={symbol}&limit={limit}"), EndpointSecurityType.None, useCache);
            }

            /// <summary>
            /// Gets Compressed/Aggregate trades.
            /// </summary>
            /// <returns></returns>
            public static EndpointData CompressedAggregateTrades(GetCompressedAggregateTradesRequest request)
            {
                // The request's properties become the trading-records query.
                var parameters = ExtractParameters(request);
                // Always uses the live host; the method has no test-mode input.
                return new EndpointData(new Uri($"{BaseApiEndpoint}{MarketDataEndpoint}/trading-records?{parameters}"), EndpointSecurityType.None, false);
            }

            /// <summary>
            /// The test-mode flag is read from the request itself, not from a separate argument.
            /// </summary>
            public static EndpointData KlineCandlesticks(GetKlinesCandlesticksRequest request)
            {
                // Runs first, so a null request fails in ExtractParameters rather than at
                // request.IsTestMode.
                var parameters = ExtractParameters(request);
                // Picks between the live and test hosts for "/v2/public/kline/list".
                if(!request.IsTestMode)
                    return new EndpointData(new Uri($"{BaseApiEndpoint}{MarketDataEndpoint}/kline/list?{parameters}"), EndpointSecurityType.None, false);
                else
                    return new EndpointData(new Uri($"{BaseApiTestEndpoint}{MarketDataEndpoint}/kline/list?{parameters}"), EndpointSecurityType.None, false);
            }

            /// <summary>
            /// 24 hour price change statistics.
            /// </summary>
            /// <param name="symbol"></param>
            /// <returns></returns>
            public static EndpointData DayPriceTicker(string symbol)
            {
                // Symbol is inserted unencoded into ".../v2/public/ticker?symbol=".
                return new EndpointData(new Uri($"{BaseApiEndpoint}{MarketDataEndpoint}/ticker?symbol={symbol}"), EndpointSecurityType.None, false);
            }

            /// <summary>
            /// Latest price for all symbols.
            /// </summary>
            public static EndpointData AllSymbolsPriceTicker
            {
                // Unlike the other market-data members, this one and SymbolsOrderBookTicker are
                // marked ApiKey.
                get { return new EndpointData(new Uri(BaseApiEndpoint + MarketDataEndpoint + "/symbols/tickers"), EndpointSecurityType.ApiKey, false); }
            }

            /// <summary>
            /// Best price/qty on the order book for all symbols.
            /// </summary>
            /// <returns></returns>
            public static EndpointData SymbolsOrderBookTicker
            {
                // Fixed live URI; a new instance is created on each read.
                get { return new EndpointData(new Uri($"{BaseApiEndpoint}{MarketDataEndpoint}/symbols/orderBook/tickers"), EndpointSecurityType.ApiKey, false); }
            }
        }


        /// <summary>
        /// Market Data Endpoints V3
        /// </summary>
        public static class MarketDataV3
        {
            /// <summary>
            /// Same constant name as in MarketData, but with the "/v3/public" prefix. All three V3
            /// members use the live host only.
            /// </summary>
            internal const string MarketDataEndpoint = "/v3/public";

            /// <summary>
            /// Latest price for a symbol.
            /// </summary>
            /// <param name="symbol">Market Symbols</param>
            /// <returns></returns>
            public static EndpointData CurrentPrice(string symbol)
            {
                // Symbol is inserted unencoded into the "tickers" query.
                return new EndpointData(new Uri($"{BaseApiEndpoint}{MarketDataEndpoint}/tickers?symbol={symbol}"), EndpointSecurityType.None, false);
            }

            /// <summary>
            /// Latest price for all symbols.
            /// </summary>
            public static EndpointData AllPrices
            {
                // The same "tickers" path as CurrentPrice, with no symbol filter.
                get { return new EndpointData(new Uri(BaseApiEndpoint + MarketDataEndpoint + "/tickers"), EndpointSecurityType.None, false); }
            }

            /// <summary>
            /// Best price/qty on the order book for a symbol.
            /// </summary>
            /// <param name="symbol">Market Symbol</param>
            /// <returns></returns>
            public static EndpointData BookTicker(string symbol)
            {
                // Targets "orderBook/tickers" with the given symbol; no authentication.
                return new EndpointData(new Uri($"{BaseApiEndpoint}{MarketDataEndpoint}/orderBook/tickers?symbol={symbol}"), EndpointSecurityType.None, false);
            }
        }


        /// <summary>
        /// Account Endpoints
        /// </summary>
        public static class Account
        {
            internal const string TradeEndpoint = "/orders";
            /// <summary>
            /// Base for leverage, balance and asset-info URIs.
            /// </summary>
            internal const string AccountEndpoint = "/v3/offsets";
            /// <summary>
            /// Used only by CurrentPositions.
            /// </summary>
            internal const string AccountPositionsEndpoint = "/v3/positions";

            /// <summary>
            /// Send in a new order.
            /// </summary>
            /// <returns></returns>
            public static EndpointData NewOrder(bool isTestMode = false)
            {
                // Carries no parameters in the URI, and uses ApiKey rather than ApiKeySignature.
                if (!isTestMode)
                    return new EndpointData(new Uri(BaseApiEndpoint + TradeEndpoint + "/create"), EndpointSecurityType.ApiKey, false);
                else
                    return new EndpointData(new Uri(BaseApiTestEndpoint + TradeEndpoint + "/create"), EndpointSecurityType.ApiKey, false);
            }

            /// <summary>
            /// The same pattern as NewOrder, with the "/replace" suffix.
            /// </summary>
            public static EndpointData ModifyOrder(bool isTestMode = false)
            {
                // The host is chosen by isTestMode, which defaults to false.
                if (!isTestMode)
                    return new EndpointData(new Uri(BaseApiEndpoint + TradeEndpoint + "/replace"), EndpointSecurityType.ApiKey, false);
                else
                    return new EndpointData(new Uri(BaseApiTestEndpoint + TradeEndpoint + "/replace"), EndpointSecurityType.ApiKey, false);
            }

            /// <summary>
            /// Has no test-mode input, so it always queries the live host.
            /// </summary>
            public static EndpointData QueryOrder(QueryOrderRequest request)
            {
                // The request's properties become the "/orders/details" query.
                var parameters = ExtractParameters(request);
                // The call is marked ApiKeySignature, unlike NewOrder and ModifyOrder.
                return new EndpointData(new Uri($"{BaseApiEndpoint}{TradeEndpoint}/details?{parameters}"), EndpointSecurityType.ApiKeySignature, false);
            }

            /// <summary>
            /// Cancel an active order.
            /// </summary>
            /// <returns></returns>
            public static EndpointData CancelOrder(bool isTestMode)
            {
                // No order identifiers are put in the URI; only the host and the "/cancel" path
                // vary.
                if (!isTestMode)
                    return new EndpointData(new Uri(BaseApiEndpoint + TradeEndpoint + "/cancel"), EndpointSecurityType.ApiKeySignature, false);
                else
                    return new EndpointData(new Uri(BaseApiTestEndpoint + TradeEndpoint + "/cancel"), EndpointSecurityType.ApiKeySignature, false);
            }

            /// <summary>
            /// Current open orders.
            /// </summary>
            /// <returns></returns>
            public static EndpointData CurrentOpenOrders(CurrentOpenOrdersRequest request, bool isTestMode)
            {
                // Kept in a variable because it is used twice: once in the URI and once as
                // EndpointData's fourth argument.
                var queryString = ExtractParameters(request);

                // Both branches pass the same query string, and both are marked ApiKey.
                if (!isTestMode)
                    return new EndpointData(new Uri(BaseApiEndpoint + TradeEndpoint + "/realtime?" + queryString), EndpointSecurityType.ApiKey, false, queryString);
                else
                    return new EndpointData(new Uri(BaseApiTestEndpoint + TradeEndpoint + "/realtime?" + queryString), EndpointSecurityType.ApiKey, false, queryString);
            }

            /// <summary>
            /// Follows the same pattern as CurrentOpenOrders, but against "/v3/positions" and
            /// marked ApiKeySignature.
            /// </summary>
            public static EndpointData CurrentPositions(CurrentPositionInformationRequest request, bool isTestMode)
            {
                // This query string is also passed unchanged as the fourth EndpointData argument.
                var queryString = ExtractParameters(request);

                // Joins the path and query with a literal "?", so an empty query leaves the URI
                // ending in "?".
                if (!isTestMode)
                    return new EndpointData(new Uri(BaseApiEndpoint + AccountPositionsEndpoint + "?" + queryString), EndpointSecurityType.ApiKeySignature, false, queryString);
                else
                    return new EndpointData(new Uri(BaseApiTestEndpoint + AccountPositionsEndpoint + "?" + queryString), EndpointSecurityType.ApiKeySignature, false, queryString);
            }

            /// <summary>
            /// The request must be non-null because of the ExtractParameters call, but the URI
            /// itself is only host + "/v3/offsets/leverage".
            /// </summary>
            public static EndpointData SetLeverage(ChangeInitialLeverageRequest request, bool isTestMode)
            {
                // The resulting string is not included in either returned EndpointData.
                var parameters = ExtractParameters(request);

                // The host is selected by isTestMode; both branches are marked ApiKeySignature.
                if (!isTestMode)
                    return new EndpointData(new Uri(BaseApiEndpoint + AccountEndpoint + "/leverage" ), EndpointSecurityType.ApiKeySignature, false);
                else
                    return new EndpointData(new Uri(BaseApiTestEndpoint + AccountEndpoint + "/leverage"), EndpointSecurityType.ApiKeySignature, false);
            }

            /// <summary>
            /// (USER_DATA) Get current account information.
            /// </summary>
            /// <returns></returns>
            public static EndpointData GetAssetBalance(GetAssetInfoRequest request, bool isTestMode)
            {
                // Used both in the URI and as the fourth argument.
                var parameters = ExtractParameters(request);

                // Builds the same URI and arguments as AccountWalletInformation for the same
                // inputs.
                if (!isTestMode)
                    return new EndpointData(new Uri($"{BaseApiEndpoint}{AccountEndpoint}/balance?{parameters}"), EndpointSecurityType.ApiKeySignature, false, parameters);
                else
                    return new EndpointData(new Uri($"{BaseApiTestEndpoint}{AccountEndpoint}/balance?{parameters}"), EndpointSecurityType.ApiKeySignature, false, parameters);
            }

            /// <summary>
            /// Like GetAssetBalance, but with no "/balance" suffix: the query follows "/v3/offsets"
            /// directly.
            /// </summary>
            public static EndpointData GetAssetInfo(GetAssetInfoRequest request, bool isTestMode)
            {
                // A null request throws here, before the host is chosen.
                var parameters = ExtractParameters(request);

                // Passes parameters both in the URI and as the fourth argument.
                if (!isTestMode)
                    return new EndpointData(new Uri($"{BaseApiEndpoint}{AccountEndpoint}?{parameters}"), EndpointSecurityType.ApiKeySignature, false, parameters);
                else
                    return new EndpointData(new Uri($"{BaseApiTestEndpoint}{AccountEndpoint}?{parameters}"), EndpointSecurityType.ApiKeySignature, false, parameters);
            }

            /// <summary>
            /// (TRADE) Get all account orders; active, canceled, or filled.
            /// </summary>
            /// <returns></returns>
            public static EndpointData AllOrders(AllOrdersRequest request, bool isTestMode)
            {
                // Becomes the query on the bare "/orders" path.
                var parameters = ExtractParameters(request);

                // Unlike the other parameterized account calls, no query string is passed as the
                // fourth argument here.
                if (!isTestMode)
                    return new EndpointData(new Uri(BaseApiEndpoint + TradeEndpoint + "?" + parameters), EndpointSecurityType.ApiKeySignature, false);
                else
                    return new EndpointData(new Uri(BaseApiTestEndpoint + TradeEndpoint + "?" + parameters), EndpointSecurityType.ApiKeySignature, false);
            }

            /// <summary>
            /// (USER_DATA) Get current account information.
            /// </summary>
            /// <returns></returns>
            public static EndpointData AccountWalletInformation(GetAssetInfoRequest request, bool isTestMode)
            {
                // Used both in the URI and as the fourth argument.
                var parameters = ExtractParameters(request);

                // Host is chosen by isTestMode; the signed "/v3/offsets/balance" path is used in
                // both branches.
                if (!isTestMode) 
                    return new EndpointData(new Uri($"{BaseApiEndpoint}{AccountEndpoint}/balance?{parameters}"), EndpointSecurityType.ApiKeySignature, false, parameters);
                else
                    return new EndpointData(new Uri($"{BaseApiTestEndpoint}{AccountEndpoint}/balance?{parameters}"), EndpointSecurityType.ApiKeySignature, false, parameters);
            }

            /// <summary>
            /// Has no test-mode input, so it always uses the live host.
            /// </summary>
            public static EndpointData AccountTradeList(AllTradesRequest request)
            {
                // The request's properties become the "executionList" query.
                var parameters = ExtractParameters(request);
                // Marked ApiKeySignature, with no separate query-string argument.
                return new EndpointData(new Uri($"{BaseApiEndpoint}{TradeEndpoint}/executionList?{parameters}"), EndpointSecurityType.ApiKeySignature, false);
            }
        }
    }
}
