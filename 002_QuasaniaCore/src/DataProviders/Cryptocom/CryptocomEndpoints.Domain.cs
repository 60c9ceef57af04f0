/*
 * Builds the request URIs for the exchange's REST API, each wrapped in an EndpointData marked
 * EndpointSecurityType.None. Public market-data calls append a fixed path to the public root, and
 * private calls join one of the method-name fields to a version root. Only the create and amend
 * methods switch to the test host when testMode is set; the others use the main hosts whatever the
 * flag. Candlestick requests alone carry a query string, which QueryParamsString builds from the
 * request's own properties.
 */
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Cryptocom.Models.Request;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Controllers;
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Quasania.Core.DataProviders.Cryptocom;

public partial class CryptocomEndpoints
{
    /// <summary>
    /// Root for the public market-data calls: InstrumentsInfo, Tickers and CandleSticks append
    /// their paths to it.
    /// </summary>
    private const string MainHttpApiEndpoint = "https://api.crypto.com/exchange/v1/public";
    // The private method names below start with "private/", so the private host is the version
    // root they are joined to.
    private const string MainHttpAuthApiEndpoint = "https://api.crypto.com/exchange/v1";
    private const string TestHttpApiEndpoint = "https://uat-api.3ona.co/exchange/v1/public";
    // The test host's version root, which the test-mode order methods are joined to.
    private const string TestHttpAuthApiEndpoint = "https://uat-api.3ona.co/exchange/v1";

    /// <summary>
    /// Neither argument is read, so every call returns the same URI.
    /// </summary>
    public static EndpointData InstrumentsInfo(IRequest request, bool testMode = false)
    {
        return new EndpointData(new Uri($@"{MainHttpApiEndpoint}/get-instruments"), EndpointSecurityType.None);
    }

    public static EndpointData Tickers(IRequest request, bool testMode = false)
    {
        return new EndpointData(new Uri($@"{MainHttpApiEndpoint}/get-tickers"), EndpointSecurityType.None);
    }

    public static EndpointData OpenOrders(IRequest request, bool testMode = false)
    {
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{OpenOrdersMethodName}"), EndpointSecurityType.None);
    }

    public static EndpointData OpenOrdersAdvanced(IRequest request, bool testMode = false)
    {
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{OpenOrdersAdvancedMethodName}"), EndpointSecurityType.None);
    }

    public static EndpointData OrdersHistory(IRequest request, bool testMode = false)
    {
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{OrdersHistoryMethodName}"), EndpointSecurityType.None);
    }

    public static EndpointData Positions(bool testMode = false)
    {
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{PositionsMethodName}"), EndpointSecurityType.None);
    }

    /// <summary>
    /// testMode changes only the root. The method path is the same on both hosts.
    /// </summary>
    public static EndpointData CreateOrder(IRequest request, bool testMode = false)
    {
        if (testMode)
        {
            return new EndpointData(new Uri($@"{TestHttpAuthApiEndpoint}/{CreateOrdersMethodName}"), EndpointSecurityType.None);
        }
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{CreateOrdersMethodName}"), EndpointSecurityType.None);
    }

    public static EndpointData CreateOrderAdvanced(IRequest request, bool testMode = false)
    {
        if (testMode)
        {
            return new EndpointData(new Uri($@"{TestHttpAuthApiEndpoint}/{CreateOrdersAdvancedMethodName}"), EndpointSecurityType.None);
        }
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{CreateOrdersAdvancedMethodName}"), EndpointSecurityType.None);
    }

    public static EndpointData AmendOrder(IRequest request, bool testMode = false)
    {
        if (testMode)
        {
            return new EndpointData(new Uri($@"{TestHttpAuthApiEndpoint}/{AmendOrdersMethodName}"), EndpointSecurityType.None);
        }
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{AmendOrdersMethodName}"), EndpointSecurityType.None);
    }

    public static EndpointData AmendOrderAdvanced(IRequest request, bool testMode = false)
    {
        if (testMode)
        {
            return new EndpointData(new Uri($@"{TestHttpAuthApiEndpoint}/{AmendOrdersAdvancedMethodName}"), EndpointSecurityType.None);
        }
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{AmendOrdersAdvancedMethodName}"), EndpointSecurityType.None);
    }

    public static EndpointData CancelOrder(IRequest request, bool testMode = false)
    {
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{CancelOrderMethodName}"), EndpointSecurityType.None);
    }

    public static EndpointData CancelOrderAdvanced(IRequest request, bool testMode = false)
    {
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{CancelOrderAdvancedMethodName}"), EndpointSecurityType.None);
    }

    public static EndpointData Balance(IRequest request, bool testMode = false)
    {
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{BalanceMethodName}"), EndpointSecurityType.None);
    }

    /// <summary>
    /// The query is built before the type check, so a null request throws inside QueryParamsString.
    /// Only a GetKlinesCandlesticksRequest gets a URI; any other request type returns null, which
    /// callers must handle.
    /// </summary>
    public static EndpointData CandleSticks(IRequest request, bool testMode = false)
    {
        var paramsQuery = QueryParamsString(request);
        if (request is GetKlinesCandlesticksRequest)
        {
            return new EndpointData(new Uri($@"{MainHttpApiEndpoint}/get-candlestick?{paramsQuery}"), EndpointSecurityType.None);
        }

        return null;

    }

    public static EndpointData RiskParameters(IRequest request, bool testMode = false)
    {
        return new EndpointData(new Uri($@"{MainHttpAuthApiEndpoint}/{BalanceMethodName}"), EndpointSecurityType.None);
    }


    /// <summary>
    /// These are mutable public static fields read on every call, so reassigning one changes every
    /// URI built after that.
    /// </summary>
    public static string OpenOrdersMethodName="private/get-open-orders";
    public static string OpenOrdersAdvancedMethodName="private/advanced/get-open-orders";
    public static string OrdersHistoryMethodName="private/get-order-history";
    public static string PositionsMethodName="private/get-positions";
    public static string CreateOrdersMethodName="private/create-order";
    public static string CreateOrdersAdvancedMethodName="private/advanced/create-order";
    public static string AmendOrdersMethodName="private/amend-order";
    public static string AmendOrdersAdvancedMethodName="private/advanced/amend-order";
    public static string CancelOrderMethodName="private/cancel-order";
    public static string CancelOrderAdvancedMethodName="private/advanced/cancel-order";
    public static string BalanceMethodName="private/user-balance";

    /// <summary>
    /// Turns the request into name=value pairs joined by "&amp;". It serializes the request with
    /// camel-case names, dropping null properties, parses that JSON back into a JObject and walks
    /// its top-level properties in order. For example, a Timeframe property holding "1m" and a
    /// Count property holding 5 give "timeframe=1m&amp;count=5". Values are URL-encoded, so a space
    /// becomes "+". A nested object or array is written as its JSON text and encoded as one value.
    /// </summary>
    private static string QueryParamsString(IRequest request)
    {
        if (request == null)
            throw new Exception("Request is empty");

        var body = JsonConvert.SerializeObject(request, WebsocketsJsonContractResolver);
        // The cast holds because a class instance serializes to a JSON object. Reading back with
        // these settings keeps numbers as decimal rather than double.
        var obj = (JObject)JsonConvert.DeserializeObject(body, WebsocketsJsonContractResolver);

        var args = string.Join("&", obj.Children().Cast<JProperty>()
            .Where(j => j.Value != null).Select(j => $"{j.Name}={WebUtility.UrlEncode(j.Value.ToString())}"));
        return args;
    }

    /// <summary>
    /// The same settings are used for both the serialize and parse steps. Ignoring nulls keeps
    /// unset optional properties out of the query string entirely.
    /// </summary>
    private static readonly JsonSerializerSettings WebsocketsJsonContractResolver =
        new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Decimal
        };

}
