/*
 * Builds EndpointData descriptors for the exchange's REST and WebSocket APIs. Each REST address is
 * ApiBaseUrl, then ApiVersionV5, then a path, paired with a security type. Public instrument and
 * market queries use None, while account, trading, private-stream and business-stream endpoints
 * use Private. Nested static classes group the endpoints by area. Only KlineCandlesticks takes
 * parameters from a request model, which ModelToString turns into a query string.
 */
using System.Net;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Okx.Enums;
using Quasania.Core.DataProviders.Okx.Models.Request;

namespace Quasania.Core.DataProviders.Okx;

public class OkxEndpoints
{
    // REST基础URL
    public const string BaseUrl = "https://www.okx.com";

    // API基础URL
    public const string ApiBaseUrl = @"https://www.okx.com/api";

    public const string ApiVersionV5 = "v5";

    public const string WebSocketPublicUrl = @"wss://wspap.okx.com:8443/ws/v5/public";

    public const string WebSocketPrivateUrl = @"wss://ws.okx.com:8443/ws/v5/private";

    public const string WebSocketBusinessUrl = @"wss://ws.okx.com:8443/ws/v5/business";

    /// <summary>
    /// These settings turn request models into query parameters. Names are camel-cased, so a
    /// property named Limit becomes limit. Null properties are dropped, so unset filters never
    /// appear. Numbers are parsed as decimal, so they keep their exact digits when read back.
    /// </summary>
    private static readonly JsonSerializerSettings SerializerSettings = new()
    {
        Formatting = Formatting.Indented,
        ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
        NullValueHandling = NullValueHandling.Ignore,
        FloatParseHandling = FloatParseHandling.Decimal
    };

    /// <summary>
    /// Serializes the request to JSON and parses it back into a JObject, then joins its top-level
    /// properties as name=value pairs with URL-encoded values. Example: JSON
    /// {"instId":"BTC-USDT","bar":"1m"} yields instId=BTC-USDT&amp;bar=1m. A null request throws a
    /// plain Exception.
    /// </summary>
    private static string ModelToString(IRequest request)
    {
        if (request == null)
        {
            throw new Exception("request can not be null.");
        }

        var param = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(request, SerializerSettings), SerializerSettings);

        // Pairs keep the order in which the properties were serialized, and a nested object is
        // written as its JSON text.
        return string.Join("&", ((Newtonsoft.Json.Linq.JToken)param).Children()
            .Cast<Newtonsoft.Json.Linq.JProperty>()
            .Where(a => a.Value != null)
            .Select(a => $"{a.Name}={WebUtility.UrlEncode(a.Value.ToString())}"));
    }

    public static class General
    {
        /// <summary>
        /// instType is the MarketType member name in upper case, so a member named Spot becomes
        /// SPOT.
        /// </summary>
        public static EndpointData GetInstrumentsInfo(MarketType marketType)
        {
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/public/instruments?instType={marketType.ToString().ToUpper()}"),
                EndpointSecurityType.None, false);
        }
    }

    public static class MarketData
    {
        public static EndpointData GetTickers(MarketType marketType)
        {
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/market/tickers?instType={marketType.ToString().ToUpper()}"),
                EndpointSecurityType.None, false);
        }

        public static EndpointData KlineCandlesticks(CandleSticksRequest request)
        {
            // The query string comes from the request model, so any non-null property of
            // CandleSticksRequest is sent as a parameter.
            var parmsStr = ModelToString(request);
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/market/candles?{parmsStr}"),
                EndpointSecurityType.None, false);
        }
    }

    public static class WebSocket
    {
        public static EndpointData GetPublicStream()
        {
            // The public stream is the only WebSocket endpoint marked None.
            return new EndpointData(new Uri(WebSocketPublicUrl), EndpointSecurityType.None, false);
        }

        public static EndpointData GetPrivateStream()
        {
            // The private and business streams are marked Private, the same as signed REST calls.
            return new EndpointData(new Uri(WebSocketPrivateUrl), EndpointSecurityType.Private, false);
        }

        public static EndpointData GetBusinessStream()
        {
            return new EndpointData(new Uri(WebSocketBusinessUrl), EndpointSecurityType.Private, false);
        }
    }

    public static class Account
    {
        /// <summary>
        /// Query Order List
        /// get
        /// </summary>
        /// <returns>EndpointData</returns>
        public static EndpointData GetOrderList()
        {
            // Pending regular orders and pending algo orders are listed by separate endpoints,
            // which mirrors the split between CreateOrder and CreateAlgoOrder.
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/trade/orders-pending"),
                EndpointSecurityType.Private, false);
        }

        public static EndpointData GetAlgoOrderList()
        {
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/trade/orders-algo-pending"),
                EndpointSecurityType.Private, false);
        }

        /// <summary>
        /// Place order
        /// Post /api/v5/trade/order
        /// </summary>
        /// <returns>EndpointData</returns>
        public static EndpointData CreateOrder()
        {
            // CreateOrderAsync posts here for limit, market, fok, ioc and post_only orders.
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/trade/order"),
                EndpointSecurityType.Private, false);
        }

        /// <summary>
        /// Place order
        /// Post /api/v5/trade/order-algo
        /// </summary>
        /// <returns>EndpointData</returns>
        public static EndpointData CreateAlgoOrder()
        {
            // CreateOrderAsync posts stop market and stop limit orders here as conditional orders.
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/trade/order-algo"),
                EndpointSecurityType.Private, false);
        }

        /// <summary>
        /// Get Positions
        /// Get /api/v5/account/positions
        /// </summary>
        /// <returns>EndpointData</returns>
        public static EndpointData GetPosition()
        {
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/account/positions"),
                EndpointSecurityType.Private, false);
        }

        /// <summary>
        /// Cancel Order
        /// Post /api/v5/trade/cancel-order
        /// </summary>
        public static EndpointData CancelOrder()
        {
            // Regular orders are cancelled here, and algo orders go to CancelAlgoOrder, so a
            // caller must know which endpoint placed an order.
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/trade/cancel-order"),
                EndpointSecurityType.Private, false);
        }

        /// <summary>
        /// Cancel Order
        /// Post /api/v5/trade/cancel-algos
        /// </summary>
        public static EndpointData CancelAlgoOrder()
        {
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/trade/cancel-algos"),
                EndpointSecurityType.Private, false);
        }

        /// <summary>
        /// Amend Order
        /// Post /api/v5/trade/amend-order
        /// </summary>
        /// <returns>EndpointData</returns>
        public static EndpointData AmendOrder()
        {
            // As with cancelling, amending splits by order kind, and algo orders use
            // AmendAlgoOrder.
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/trade/amend-order"),
                EndpointSecurityType.Private, false);
        }

        /// <summary>
        /// Amend Order
        /// Post /api/v5/trade/amend-algos
        /// </summary>
        /// <returns>EndpointData</returns>
        public static EndpointData AmendAlgoOrder()
        {
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/trade/amend-algos"),
                EndpointSecurityType.Private, false);
        }

        /// <summary>
        /// Balance
        /// GET /api/v5/account/balance
        /// </summary>
        /// <returns>EndpointData</returns>
        public static EndpointData GetBalance()
        {
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/account/balance"),
                EndpointSecurityType.Private, false);
        }

        /// <summary>
        /// Set leverage
        /// POST /api/v5/account/set-leverage
        /// </summary>
        /// <returns>EndpointData</returns>
        public static EndpointData SetLeverage()
        {
            // Setting and reading leverage use separate paths, both marked Private.
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/account/set-leverage"),
                EndpointSecurityType.Private, false);
        }

        /// <summary>
        /// Get leverage
        /// GET /api/v5/account/leverage-info
        /// </summary>
        /// <returns>EndpointData</returns>
        public static EndpointData GetLeverage()
        {
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/account/leverage-info"),
                EndpointSecurityType.Private, false);
        }
        
        /// <summary>
        /// POST /api/v5/account/set-position-mode
        /// </summary>
        public static EndpointData SetPositionMode()
        {
            // SetPositionModeAsync posts here to put the account into long/short mode, which
            // futures orders need before they can carry a position side.
            return new EndpointData(new Uri($"{ApiBaseUrl}/{ApiVersionV5}/account/set-position-mode"),
                EndpointSecurityType.Private, false);
        }
    }
}
