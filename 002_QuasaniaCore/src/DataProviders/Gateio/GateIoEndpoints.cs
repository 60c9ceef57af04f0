/*
 * Builds EndpointData descriptors for the exchange's v4 REST API and its websocket streams: each
 * holds a URI and, for account and order calls, a signing requirement and HTTP verb. Every public
 * method stands alone and keeps no state. It joins the fixed REST base with a resource path, and
 * sometimes a settle currency, contract or order id, which are inserted unencoded. Market-data and
 * generic order builders leave SecurityType and HttpMethod at EndpointData's defaults, while the
 * account, order and trigger-order builders set SignRequest and a verb explicitly. The only shared
 * piece is the private Serialize helper and its static settings, which turn a request object into
 * the query string of the candlestick URIs.
 */
using Newtonsoft.Json;
using System;
using System.Drawing.Design;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.GateIo.Models.Request;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Helpers;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net;
using Quasania.Core.DataProviders.GateIo.Enums;
using System.Net.Http;
using Newtonsoft.Json.Serialization;

namespace Quasania.Core.DataProviders.Gateio
{
    public static class GateIoEndpoints
    {
        /// <summary>
        /// Every REST URI is this base plus a path that starts with "/", so the "/api/v4" prefix is
        /// already included and must not be added again.
        /// </summary>
        private const string REST_BASE_URL = "https://api.gateio.ws/api/v4";
        private const string API_URL = "/api/v4";

        // unified  for spot and eron WSS api endpoint from  https://www.gate.io/docs/developers/apiv4/ws/en/#unified-for-spot-and-perpetual-futures
        // and also for websocket ping response from https://www.gate.io/docs/developers/delivery/ws/en/#ping-response
        private const string WSS_V4_BASE_URL = "wss://api.gateio.ws/ws/v4/";
        /// <summary>
        /// Live public spot stream used when the caller does not want order-book data; see
        /// GetSpotPublicStream.
        /// </summary>
        private const string WSS_V3_BASE_URL = "wss://ws.gate.io/v3/";
        /// <summary>
        /// Testnet spot stream, picked for any spot test request whether or not it is for the order
        /// book.
        /// </summary>
        private const string WSS_V3_TESTNET_SPOT_URL = "wss://ws-testnet.gate.io/v4/ws/spot";
        private const string WSS_V3_TESTNET_FUTURE_URL = "wss://fx-ws.gateio.ws/v4/ws";
        /// <summary>
        /// Testnet stream for USDT-settled futures, returned by GetFuturePublicStream whenever
        /// isTest is true.
        /// </summary>
        private const string WSS_V3_TESTNET_FUTURE_USDT_URL = "wss://ws-testnet.gate.io/v4/ws/futures/usdt";

        #region Market


        /// <summary>
        /// Builds a fixed URI for all spot currency pairs, with no query string.
        /// </summary>
        public static EndpointData GetSpotInstruments(IRequest request, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/spot/currency_pairs")
            };
        }




        /// <summary>
        /// settle goes into the path as given, e.g. "usdt" gives ".../futures/usdt/contracts"; it
        /// is not encoded, so a value containing "/" would add path segments.
        /// </summary>
        public static EndpointData GetFutureInstruments(IRequest request, string settle, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/futures/"+settle+"/contracts")
            };
        }


        /// <summary>
        /// Lists tickers for every spot pair, since no pair filter is appended.
        /// </summary>
        public static EndpointData GetSpotTickers(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/spot/tickers")
            };
        }

        /// <summary>
        /// Same layout as the contracts path: "/futures/{settle}/tickers" with settle inserted raw.
        /// </summary>
        public static EndpointData GetFutureTickers(string settle, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/futures/"+settle+"/tickers")
            };
        }


        /// <summary>
        /// The query comes entirely from Serialize, so a null request throws there and every
        /// non-null property of the request becomes a parameter.
        /// </summary>
        public static EndpointData GetSpotCandleSticks(IRequest request)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/spot/candlesticks?" + Serialize(request))
            };
        }


        /// <summary>
        /// Same as the spot candlestick builder, but under "/futures/{settle}", e.g. settle "usdt"
        /// gives ".../futures/usdt/candlesticks?...".
        /// </summary>
        public static EndpointData GetFutureCandleSticks(IRequest request, string settle)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + $"/futures/{settle}/candlesticks?" + Serialize(request))
            };
        }


        /// <summary>
        /// Only a BaseSpotOrderBookRequest is accepted, and any other IRequest type throws
        /// ArgumentException. Symbol "BTC_USDT" with Limit 10 gives
        /// "/spot/order_book?currency_pair=BTC_USDT&amp;limit=10&amp;with_id=true". with_id is
        /// always true.
        /// </summary>
        public static EndpointData GetBaseSpotOrderBook(IRequest request)
        {
            if (request is BaseSpotOrderBookRequest rt)
            {
                return new EndpointData
                {
                    Uri = new Uri(REST_BASE_URL + $"/spot/order_book?currency_pair={rt.Symbol}&limit={rt.Limit}&with_id=true")
                };
            }

            throw new ArgumentException("The request object is not a valid BaseSpotOrderBookRequest object.");
        }


        /// <summary>The exchange's clock (public).</summary>
        public static EndpointData GetServerTime()
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/spot/time")
            };
        }


        #endregion  Market

        #region Websocket Endpoints

        /// <summary>
        /// Nested choice: live with isOrderBook gives the v4 stream, live without it gives the v3
        /// stream, and a test request always gives the testnet spot stream, ignoring isOrderBook.
        /// </summary>
        public static EndpointData GetSpotPublicStream(bool isTest, bool isOrderBook)
        {
            return new EndpointData
            {
                Uri = new Uri(isTest == false
                    ? isOrderBook ? WSS_V4_BASE_URL : WSS_V3_BASE_URL 
                    : WSS_V3_TESTNET_SPOT_URL)
            };
        }
        /// <summary>
        /// symbol is the settle currency, added straight after a trailing slash, for example
        /// "usdt" gives ".../ws/v4/usdt". The test address is the testnet's USDT-settled stream,
        /// the only settle currency the client trades.
        /// </summary>
        public static EndpointData GetFuturePublicStream(string symbol, bool isTest)
        {
            return new EndpointData
            {
                Uri = new Uri(isTest == false
                    ? WSS_V4_BASE_URL + symbol
                    : WSS_V3_TESTNET_FUTURE_USDT_URL)
            };
        }
        #endregion Websocket Endpoints

        #region Trading

        /// <summary>
        /// A null orderId yields the order collection "/spot/orders", while 42 yields
        /// "/spot/orders/42". Verb and security type stay at their defaults.
        /// </summary>
        public static EndpointData SpotOrder(int? orderId, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(orderId is not null ? $"{REST_BASE_URL}/spot/orders/{orderId}" : REST_BASE_URL + "/spot/orders")
            };
        }

        /// <summary>
        /// Futures counterpart of SpotOrder: null orderId gives "/futures/{settle}/orders",
        /// otherwise the id is appended as one more segment.
        /// </summary>
        public static EndpointData FutureOrder(string settle, int? orderId, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(orderId is not null ? $"{REST_BASE_URL}/futures/{settle}/orders/{orderId}" : REST_BASE_URL + "/futures/"+settle+"/orders")
            };
        }
        #endregion Trading

        #region Account


        /// <summary>
        /// Signed GET for every position under one settle currency; GetPositionsForContract narrows
        /// it to a single contract.
        /// </summary>
        public static EndpointData GetPositions(string settle, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/futures/" + settle + "/positions"),
                SecurityType = EndpointSecurityType.SignRequest ,
                HttpMethod = System.Net.Http.HttpMethod.Get
            };
        }


        public static EndpointData GetPositionsForContract(string settle, string contract, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/futures/{settle}/positions/{contract}"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = System.Net.Http.HttpMethod.Get
            };
        }



        /// <summary>
        /// Signed GET with a fixed path and no query parameters.
        /// </summary>
        public static EndpointData GetBalance(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/wallet/total_balance"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = System.Net.Http.HttpMethod.Get
            };
        }


        /// <summary>
        /// Signed GET of the spot account balances, no filter appended.
        /// </summary>
        public static EndpointData GetSpotAssets(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/spot/accounts"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = System.Net.Http.HttpMethod.Get
            };
        }

        /// <summary>
        /// Builds exactly the same signed GET as GetFuturesAssets, fixed to the USDT-settled
        /// futures account.
        /// </summary>
        public static EndpointData GetFuturesAssets1(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/futures/usdt/accounts"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = System.Net.Http.HttpMethod.Get
            };
        }
        /// <summary>
        /// Signed GET of margin account balances, with a fixed path.
        /// </summary>
        public static EndpointData GetMarginAssets(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/margin/accounts"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = System.Net.Http.HttpMethod.Get
            };
        }


        public static EndpointData GetFuturesAssets(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/futures/usdt/accounts"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = System.Net.Http.HttpMethod.Get
            };
        }

        /// <summary>
        /// Signed POST to the fixed path "/margin/uni/loans". The descriptor carries only the URI,
        /// signing flag and verb.
        /// </summary>
        public static EndpointData SwitchAccountToSingleMode(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/margin/uni/loans"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Post
            };
        }

        /// <summary>
        /// Settle is fixed to usdt and both values go in the query, not a body. leverage is
        /// formatted by interpolation with the current culture, so 10 gives "leverage=10" and 2.5
        /// gives "2.5" or "2,5" depending on culture. cross_leverage_limit is always 0.
        /// </summary>
        public static EndpointData UpdateFuturesLeverage(string contract, double leverage, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/futures/usdt/positions/{contract}/leverage?leverage={leverage}&cross_leverage_limit=0"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Post
            };
        }

        /// <summary>
        /// Same URI as GetPositionsForContract called with settle "usdt".
        /// </summary>
        public static EndpointData GetFuturesPositionInformation(string contract, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/futures/usdt/positions/{contract}"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Get
            };
        }



        #endregion Account

        #region Spot Orders

        /// <summary>
        /// Takes the id as a string, unlike SpotOrder's int?, so ids beyond int range can be
        /// addressed.
        /// </summary>
        public static EndpointData GetSpotOrder(string orderId, bool testMode = false){
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/spot/orders/{orderId}"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Get
            };
        }


        /// <summary>
        /// Same URI as PostSpotOrder; only the verb differs, so the verb is what tells a list apart
        /// from a create.
        /// </summary>
        public static EndpointData GetSpotOrders(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/spot/orders"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Get
            };
        }


        public static EndpointData PostSpotOrder(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/spot/orders"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Post
            };
        }

        /// <summary>
        /// PATCH is made from its name; HttpMethod compares verbs by their method string, so it
        /// equals any other PATCH instance.
        /// </summary>
        public static EndpointData AmendSpotOrder(string orderId, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/spot/orders/{orderId}"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = new HttpMethod("PATCH")
            };
        }




        /// <summary>
        /// The order id goes in the path and the pair in the query, e.g. ("BTC_USDT", 123) gives
        /// "/spot/orders/123?currency_pair=BTC_USDT". currencyPair is not URL-encoded.
        /// </summary>
        public static EndpointData DeleteSpotOrder(string currencyPair,long orderId, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/spot/orders/{orderId}?currency_pair={currencyPair}"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Delete
            };
        }



        /// <summary>
        /// Signed GET of open spot orders, with no pair filter.
        /// </summary>
        public static EndpointData GetSpotOpenedOrders(bool testMode = false){
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/spot/open_orders"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Get
            };        
    }






        #endregion Spot Orders


        #region Price Triggered Spot Orders


        /// <summary>
        /// Trigger orders live under "/spot/price_orders", separate from the plain "/spot/orders"
        /// paths above.
        /// </summary>
        public static EndpointData GetSpotPriceTriggeredOrder(long  orderId, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/spot/price_orders/{orderId}"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Get
            };
        }


        /// <summary>
        /// The status filter is hard-coded to open, so other statuses cannot be asked for through
        /// this builder.
        /// </summary>
        public static EndpointData GetSpotPriceTriggeredOpenedOrders(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/spot/price_orders?status=open"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Get
            };
        }

        /// <summary>
        /// Create and list share "/spot/price_orders" and differ only by verb and the status query.
        /// </summary>
        public static EndpointData PostSpotPriceTriggeredOrder(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/spot/price_orders"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Post
            };
        }


        /// <summary>
        /// Signed DELETE of one spot trigger order by its numeric id, with no pair query, unlike
        /// DeleteSpotOrder.
        /// </summary>
        public static EndpointData DeleteSpotPriceTriggeredOrder(long orderId, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/spot/price_orders/{orderId}"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Delete
            };
        }


        #endregion Price Triggered Spot Orders


        #region Futures Orders

        /// <summary>
        /// status is written as the text EnumHelper.GetEnumMemberAttrValue returns for it and
        /// appended unencoded after "status=".
        /// </summary>
        public static EndpointData GetFutureOrders(string settle, FutureOrderStatus status, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri(REST_BASE_URL + "/futures/" + settle + "/orders?status=" + EnumHelper.GetEnumMemberAttrValue(status)),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Get
            };
        }



        /// <summary>
        /// Mixes concatenation and interpolation, but the result is simply
        /// "/futures/{settle}/orders".
        /// </summary>
        public static EndpointData CreateFutureOrders(string settle, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/futures/" + settle + $"/orders"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Post
            };
        }




        /// <summary>
        /// Unlike the spot delete, no pair is sent; the contract is not part of this URI, only
        /// settle and id.
        /// </summary>
        public static EndpointData DeleteFutureOrders(string settle, long orderId, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/futures/{settle}/orders/{orderId}"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Delete
            };
        }




        #endregion Futures Orders



        #region Futures Price Triggered Orders



        /// <summary>
        /// Takes orderId before settle, while the delete builder takes settle first. The types
        /// differ (long vs string), so swapped positional arguments fail to compile.
        /// </summary>
        public static EndpointData GetFuturesPriceTriggeredOrder(long orderId, string settle, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/futures/{settle}/price_orders/{orderId}"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Get
            };
        }


        /// <summary>
        /// Open-only filter, as in the spot trigger-order list.
        /// </summary>
        public static EndpointData GetFuturesPriceTriggeredOpenedOrders(string settle, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/futures/{settle}/price_orders?status=open"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Get
            };
        }



        /// <summary>
        /// Create for futures trigger orders; same path as the list but without the status query.
        /// </summary>
        public static EndpointData PostFuturesPriceTriggeredOrder(string settle, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/futures/{settle}/price_orders"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Post
            };
        }



        /// <summary>
        /// Signed DELETE addressed by settle and numeric id.
        /// </summary>
        public static EndpointData DeleteFuturesPriceTriggeredOrder(string settle,long orderId, bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/futures/{settle}/price_orders/{orderId}"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Delete
            };
        }






        #endregion Futures Price Triggered Orders


        #region Account Service




        /// <summary>
        /// Signed GET with a fixed path and no parameters.
        /// </summary>
        public static EndpointData GetAccountDetails(bool testMode = false)
        {
            return new EndpointData
            {
                Uri = new Uri($"{REST_BASE_URL}/account/detail"),
                SecurityType = EndpointSecurityType.SignRequest,
                HttpMethod = HttpMethod.Get
            };
        }




        #endregion Account Service




        /// <summary>
        /// Returns only the path below the REST base, without host or "/api/v4", e.g. "usdt" gives
        /// "/futures/usdt/positions".
        /// </summary>
        public static string GetPositionsRelativeUrl(string settle)
        {
            return $"/futures/{settle}/positions";
        }



        /// <summary>
        /// Used for both halves of Serialize's round trip. Camel-case names become the query keys,
        /// null properties are dropped, and floats are read back as decimal so a value like 0.1 is
        /// printed without binary rounding digits. Indentation affects only the intermediate text.
        /// </summary>
        static readonly JsonSerializerSettings serialisationOptions = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Decimal
        };


        /// <summary>
        ///     Convert Any Request object to a query-String for the REST Get-Request.
        /// <para>exlude all properties whose values are null.</para>
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        static string Serialize(IRequest request)
        {
            // Checked first so a missing request fails with a clear message instead of an empty or
            // invalid query.
            if (request is null)
            {
                throw new Exception("Request cannot be null.");
            }
            // Round trip: serialize with the shared settings, then parse back into a JObject, so
            // naming, null-dropping and decimal parsing are all applied before the pairs are read.
            // The cast needs the request to serialize to a JSON object.
            JObject keyValues = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(request, serialisationOptions), serialisationOptions);
            // Each top-level property becomes name=value, with the value URL-encoded and the name
            // left as is, joined with "&". {currencyPair:"BTC_USDT", limit:100} gives
            // "currencyPair=BTC_USDT&limit=100". An object with no properties gives "", leaving
            // the URI ending in "?".
            return string.Join("&", ((JToken)keyValues).Children().Cast<JProperty>().Where(k => k.Value is not null).Select(k => k.Name + "=" + WebUtility.UrlEncode(k.Value.ToString())));
        }
    }

}
