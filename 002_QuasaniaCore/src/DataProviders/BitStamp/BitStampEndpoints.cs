/*
 * Builds a new EndpointData for each BitStamp call. Public market-data requests are sent as GET
 * with security type None, and balance, WebSocket token and order requests are sent as POST with
 * security type Trade. Every REST address is a path appended to the v2 API root in
 * ProductionDomian. Candle requests are the only ones that carry arguments in a query string,
 * which ToQueryString builds by serializing the request object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Quasania.Core.DataProviders.BitStamp.Models.Request;
using Quasania.Core.DataProviders.BitStamp.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitStamp
{
    public static class BitStampEndpoints
    {
        #region Rest API domains

        #region Production domains

        /// <summary>
        /// Root of the REST API; each REST path below is appended to it, so each path begins with a
        /// slash.
        /// </summary>
        const string ProductionDomian = "https://www.bitstamp.net/api/v2";

        public const string ProductionHost = "www.bitstamp.net";

        #endregion Production domains

        #endregion Rest API domains

        #region Websocket stream domains

        #region Production domains

        const string ProductionDomianWs = "wss://ws.bitstamp.net";

        #endregion Production domains

        #endregion Websocket stream domains

        #region Methods API

        /// <summary>
        /// Public and private streams resolve to the same WebSocket address and leave SecurityType
        /// and HttpMethod at their defaults.
        /// </summary>
        public static EndpointData GetPublicStream(bool isTestMode)
        {
            return new EndpointData
            {
                Uri = new Uri("wss://ws.bitstamp.net")
            };
        }

        public static EndpointData GetPrivateStream(bool isTestMode)
        {
            return new EndpointData
            {
                Uri = new Uri("wss://ws.bitstamp.net")
            };
        }

        #region Public/Market info

        public static EndpointData Instruments(bool isTestMode = false)
        {
            var endpoint = new EndpointData();
            endpoint.Uri = new Uri(ProductionDomian + "/markets");
            endpoint.SecurityType = EndpointSecurityType.None;
            endpoint.HttpMethod = HttpMethod.Get;

            return endpoint;
        }

        public static EndpointData Tickers(bool isTestMode = false)
        {
            var endpoint = new EndpointData();
            endpoint.Uri = new Uri(ProductionDomian + "/ticker");
            endpoint.SecurityType = EndpointSecurityType.None;
            endpoint.HttpMethod = HttpMethod.Get;

            return endpoint;
        }

        /// <summary>
        /// The symbol is appended to the path without URL encoding, so a symbol "X" gives
        /// .../order_book/X.
        /// </summary>
        public static EndpointData OrderBook(string symbol, bool isTestMode = false)
        {
            var endpoint = new EndpointData();
            endpoint.Uri = new Uri(ProductionDomian + "/order_book/" + symbol);
            endpoint.SecurityType = EndpointSecurityType.None;
            endpoint.HttpMethod = HttpMethod.Get;

            return endpoint;
        }

        /// <summary>
        /// The request must be a BitStampCandleStickRequest: for any other type, or for null, args
        /// is null and reading MarketSymbol throws NullReferenceException before ToQueryString is
        /// reached. The query string is built from the same request object.
        /// </summary>
        public static EndpointData CandleSticks(IRequest request, bool isTestMode = false)
        {
            var args = request as BitStampCandleStickRequest;
            var endpoint = new EndpointData();
            endpoint.Uri = new Uri($"{ProductionDomian}/ohlc/{args.MarketSymbol}/?{ToQueryString(request)}");
            endpoint.SecurityType = EndpointSecurityType.None;
            endpoint.HttpMethod = HttpMethod.Get;

            return endpoint;
        }

        #endregion Public/Market info

        /// <summary>
        /// This endpoint and the token and order endpoints below are POST requests marked Trade,
        /// and their paths end with a slash, unlike the public GET paths above.
        /// </summary>
        public static EndpointData AccountBalances(bool isTestMode = false) => new EndpointData 
        {
            Uri = new Uri($"{ProductionDomian}/balance/"),
            SecurityType = EndpointSecurityType.Trade,
            HttpMethod = HttpMethod.Post
        };

        public static EndpointData WebSocketToken(bool isTestMode = false) => new EndpointData
        {
            Uri = new Uri($"{ProductionDomian}/web_socket_token/"),
            SecurityType = EndpointSecurityType.Trade,
            HttpMethod = HttpMethod.Post
        };

        #region API ORDERS

        #region List
        public static EndpointData OpenOrders(bool isTestMode = false) => new EndpointData
        {
            Uri = new Uri($"{ProductionDomian}/open_orders/all/"),
            SecurityType = EndpointSecurityType.Trade,
            HttpMethod = HttpMethod.Post
        };
        #endregion List

        #region Status
        public static EndpointData OpenOrder(bool isTestMode = false) => new EndpointData
        {
            Uri = new Uri($"{ProductionDomian}/order_status/"),
            SecurityType = EndpointSecurityType.Trade,
            HttpMethod = HttpMethod.Post
        };
        #endregion Status

        #region Place Order
        /// <summary>
        /// The place-order variants differ only in the path segment after buy or sell: none for
        /// limit, then instant or market, followed by the market symbol; e.g. BuyMarketOrder("X")
        /// yields .../buy/market/X/.
        /// </summary>
        public static EndpointData BuyLimitOrder(string marketSymbol, bool isTestMode = false) => new EndpointData
        {
            Uri = new Uri($"{ProductionDomian}/buy/{marketSymbol}/"),
            SecurityType = EndpointSecurityType.Trade,
            HttpMethod = HttpMethod.Post
        };

        public static EndpointData BuyInstantOrder(string marketSymbol, bool isTestMode = false) => new EndpointData
        {
            Uri = new Uri($"{ProductionDomian}/buy/instant/{marketSymbol}/"),
            SecurityType = EndpointSecurityType.Trade,
            HttpMethod = HttpMethod.Post
        };

        public static EndpointData BuyMarketOrder(string marketSymbol, bool isTestMode = false) => new EndpointData
        {
            Uri = new Uri($"{ProductionDomian}/buy/market/{marketSymbol}/"),
            SecurityType = EndpointSecurityType.Trade,
            HttpMethod = HttpMethod.Post
        };

        public static EndpointData SellLimitOrder(string marketSymbol, bool isTestMode = false) => new EndpointData
        {
            Uri = new Uri($"{ProductionDomian}/sell/{marketSymbol}/"),
            SecurityType = EndpointSecurityType.Trade,
            HttpMethod = HttpMethod.Post
        };

        public static EndpointData SellInstantOrder(string marketSymbol, bool isTestMode = false) => new EndpointData
        {
            Uri = new Uri($"{ProductionDomian}/sell/instant/{marketSymbol}/"),
            SecurityType = EndpointSecurityType.Trade,
            HttpMethod = HttpMethod.Post
        };

        public static EndpointData SellMarketOrder(string marketSymbol, bool isTestMode = false) => new EndpointData
        {
            Uri = new Uri($"{ProductionDomian}/sell/market/{marketSymbol}/"),
            SecurityType = EndpointSecurityType.Trade,
            HttpMethod = HttpMethod.Post
        };

        #endregion Place Order

        #region Cancel Order
        public static EndpointData CancelOrder(bool isTestMode = false) => new EndpointData
        {
            Uri = new Uri($"{ProductionDomian}/cancel_order/"),
            SecurityType = EndpointSecurityType.Trade,
            HttpMethod = HttpMethod.Post
        };
        #endregion Cancel Order

        #endregion API ORDERS

        #endregion
        #region Constructed Messages

       
        /// <summary>
        /// Turns the request's properties into name=value pairs joined by '&amp;'. The object is
        /// serialized with camelCase names and nulls dropped, then re-parsed into a JToken, and
        /// each top-level property gives its name plus its URL-encoded value. For an object with
        /// Step = 60 and Limit = 1000 the result is step=60&amp;limit=1000. Each child of the
        /// parsed token is cast to JProperty, so the request must serialize to a JSON object.
        /// </summary>
        static string ToQueryString(IRequest request)
        {
            // A null request is rejected with a general Exception.
            if (request == null)
            {
                throw new Exception("invalid request resources");
            }

            // Indented formatting does not reach the output because the JSON is parsed again, and
            // FloatParseHandling.Double makes fractional numbers come back as double values, whose
            // text then goes into the query.
            var jsonSettings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
                FloatParseHandling = FloatParseHandling.Double
            };

            dynamic jObj = JsonConvert.DeserializeObject(JsonConvert.SerializeObject(request, jsonSettings), jsonSettings);

            // Only values are URL encoded; names are used as the camelCase resolver wrote them. A
            // nested object or array value would be written as its JSON text and then encoded.
            return string.Join("&", ((Newtonsoft.Json.Linq.JToken)jObj).Children().Cast<Newtonsoft.Json.Linq.JProperty>()
                                                    .Where(key => key.Value != null)
                                                    .Select(token => token.Name + "=" + WebUtility.UrlEncode(token.Value.ToString())));
        }

        #endregion Constructed Messages
    }
}
