/*
 * Builds EndpointData values for the exchange's REST and websocket routes; each one is an absolute
 * URI plus a security type that callers apply. Each method in the nested General, WebSocket,
 * Account and Trade classes names one route and hands its path to Endpoint. Endpoint resolves the
 * path against a host: the one given, or one chosen by the path's prefix. Most query strings are
 * written inline from method arguments, while a kline request object is turned into its query by
 * GetQueryStringWithoutNull. Nothing here sends or signs a request.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Net;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Htx;

/// <summary>
/// Endpoint paths are written without their host; Endpoint pairs each with its base URL.
/// </summary>
public class HtxEndpoints
{
    /// <summary>
    /// With camel-case names and ignored nulls, the serialized request yields the query's parameter
    /// names and leaves out unset fields. Decimal float parsing keeps numbers as decimal rather
    /// than double when the JSON is read back. Indentation has no effect on the query, since only
    /// names and values are used.
    /// </summary>
    private static readonly JsonSerializerSettings _camelCaseSettings = new()
    {
        Formatting = Formatting.Indented,
        ContractResolver = new CamelCasePropertyNamesContractResolver(),
        NullValueHandling = NullValueHandling.Ignore,
        FloatParseHandling = FloatParseHandling.Decimal
    };

    public const string BaseUrl = "https://www.htx.com";
    public const string ApiSpotUrl = "https://api.huobi.pro";
    public const string ApiSpotCrossUrl = "https://api.htx.com";
    public const string ApiFutureUrl = "https://api.hbdm.com";
    public const string ApiVersionV1 = "v1";
    /// <summary>
    /// Both websocket URLs already carry a path, but the stream paths start with a slash, so
    /// resolving them drops that path and keeps only the host.
    /// </summary>
    public const string WebSocketPublicUrlFuture = "wss://api.hbdm.com/linear-swap-ws";
    public const string WebSocketPublicUrlSpot = "wss://api.huobi.pro/ws";
    
    public static class General
    {
        public static EndpointData GetInstrumentsInfo(MarketType marketType)
        {
            // Spot, and any market type other than Future, use the symbols route; only Future gets
            // the swap contract route.
            if (marketType == MarketType.Spot)
                return Endpoint("/v1/common/symbols", EndpointSecurityType.None);
            else if (marketType == MarketType.Future)
                return Endpoint("/linear-swap-api/v1/swap_contract_info", EndpointSecurityType.None);
            else
                return Endpoint("/v1/common/symbols", EndpointSecurityType.None);
        }

        public static EndpointData GetMarketSymbolSpot()
        {
            // This path has no leading slash, unlike the others; joined to the spot host's root it
            // gives the same address.
            return Endpoint("market/get-product-configs", EndpointSecurityType.None);
        }

        public static EndpointData GetTickersSpot()
        {
            return Endpoint("/market/tickers", EndpointSecurityType.None);
        }

        public static EndpointData GetKlinesCandlesticks(HtxSwapKlineRequest request)
        {
            // Throws if request is null. If every property is null, query is empty and the path
            // ends in a bare '?'.
            var query = GetQueryStringWithoutNull(request);
            // The path starts with /linear-swap, so Endpoint sends it to the futures host.
            return Endpoint($"/linear-swap-ex/market/history/kline?{query}", EndpointSecurityType.None);
        }

        public static EndpointData GetTickersSwap()
        {
            return Endpoint($"/linear-swap-ex/market/detail/batch_merged", EndpointSecurityType.None);
        }
    }

    /// <summary>
    /// These routes pass their own base URL, so Endpoint's prefix test never picks their host.
    /// </summary>
    public static class WebSocket
    {
        public static EndpointData GetPublicStream()
        {
            return Endpoint($"/linear-swap-ws", EndpointSecurityType.ApiKey, WebSocketPublicUrlFuture);
        }

        public static EndpointData GetSpotPublicStream()
        {
            return Endpoint($"/ws", EndpointSecurityType.ApiKey, WebSocketPublicUrlSpot);
        }

        /// <summary>
        /// Private streams are tagged Parameters and public ones ApiKey; the tag is only carried in
        /// EndpointData for the caller to act on.
        /// </summary>
        public static EndpointData GetPrivateStream()
        {
            return Endpoint($"/linear-swap-notification", EndpointSecurityType.Parameters, WebSocketPublicUrlFuture);
        }

        public static EndpointData GetSpotPrivateStream()
        {
            return Endpoint($"/ws/v2", EndpointSecurityType.Parameters, WebSocketPublicUrlSpot);
        }
    }

    public static class Account
    {
        public static EndpointData GetAccounts()
        {
            return Endpoint($"/v1/account/accounts", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetAccountBalance(long accountId)
        {
            return Endpoint($"/v1/account/accounts/{accountId}/balance", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetAccountInfo()
        {
            // Of the account routes, only this one starts with /linear-swap and so goes to the
            // futures host; the rest go to the spot host.
            return Endpoint($"/linear-swap-api/v1/swap_account_info", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetBalanceValuation(string valuationAsset = "USDT")
        {
            // valuationAsset is written into the query as given, with no URL encoding.
            return Endpoint($"/v2/account/valuation?valuationAsset={valuationAsset}", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetCrossMarginAccountBalance()
        {
            return Endpoint($"/v1/cross-margin/accounts/balance", EndpointSecurityType.Parameters);
        }
    }

    public static class Trade
    {
        public static EndpointData GetPositions()
        {
            return Endpoint($"/linear-swap-api/v1/swap_cross_position_info", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetActiveFutureOrders(int pageIndex = 1, int pageSize = 50)
        {
            // Defaults ask for the first page of 50; both numbers go straight into the query.
            return Endpoint($"/linear-swap-api/v3/swap_cross_openorders?page_index={pageIndex}&page_size={pageSize}", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetActiveFutureStopOrders()
        {
            return Endpoint($"/linear-swap-api/v1/swap_cross_trigger_openorders", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetOrderDetails(string orderId)
        {
            return Endpoint($"/v1/order/orders/{orderId}", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetActiveSpotOrders()
        {
            return Endpoint($"/v1/order/openOrders", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetActiveSpotStopOrders()
        {
            return Endpoint($"/v1/algo-orders/openOrders", EndpointSecurityType.Parameters);
        }

        public static EndpointData CreateSpotOrder()
        {
            return Endpoint($"/v1/order/orders/place", EndpointSecurityType.Parameters);
        }

        public static EndpointData CreateSpotStopOrder()
        {
            return Endpoint($"/v2/algo-orders", EndpointSecurityType.Parameters);
        }

        public static EndpointData CreateSpotAutoMarginOrder()
        {
            return Endpoint($"/v1/account/transfer/primary-margin-subuser", EndpointSecurityType.Parameters);
        }

        public static EndpointData CreateFutureOrder()
        {
            return Endpoint($"/linear-swap-api/v1/swap_cross_order", EndpointSecurityType.Parameters);
        }

        public static EndpointData CreateFutureTriggerOrder()
        {
            return Endpoint($"/linear-swap-api/v1/swap_cross_trigger_order", EndpointSecurityType.Parameters);
        }


        /// <summary>
        /// The order id goes into the path and the symbol into the query, both unencoded.
        /// </summary>
        public static EndpointData CancelSpotOrder(string orderId, string symbol)
        {
            return Endpoint($"/v1/order/orders/{orderId}/submitcancel?symbol={symbol}", EndpointSecurityType.Parameters);
        }

        public static EndpointData CancelSpotStopOrder()
        {
            return Endpoint($"/v2/algo-orders/cancellation", EndpointSecurityType.Parameters);
        }

        public static EndpointData CancelFutureOrder()
        {
            return Endpoint($"/linear-swap-api/v1/swap_cross_cancel", EndpointSecurityType.Parameters);
        }

        public static EndpointData CancelFutureStopOrder()
        {
            return Endpoint($"/linear-swap-api/v1/swap_cross_trigger_cancel", EndpointSecurityType.Parameters);
        }


        public static EndpointData SwitchPositionMode()
        {
            return Endpoint($"/linear-swap-api/v1/swap_cross_switch_position_mode", EndpointSecurityType.Parameters);
        }

        /// <summary>
        /// The colon is kept as part of the path: because the string starts with '/', Uri treats it
        /// as a relative path, not a scheme.
        /// </summary>
        public static EndpointData RepayLoan()
        {
            return Endpoint($"/v1/account/history:repay", EndpointSecurityType.Parameters);
        }

        public static EndpointData SwitchCrossLeverage()
        {
            return Endpoint($"/linear-swap-api/v1/swap_cross_switch_lever_rate", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetCrossPositionLimit()
        {
            return Endpoint($"/linear-swap-api/v1/swap_cross_position_limit", EndpointSecurityType.Parameters);
        }
    }

    /// <summary>
    /// Pairs a path with its host: a linear-swap path with the futures host, any other with the
    /// spot host, unless the base URL is given.
    /// </summary>
    private static EndpointData Endpoint(string path, EndpointSecurityType securityType, string baseUrl = null)
    {
        baseUrl ??= path.StartsWith("/linear-swap") ? ApiFutureUrl : ApiSpotUrl;
        // new Uri(base, path) resolves path relative to base. A leading slash replaces any path on
        // the base, so "/ws/v2" against the spot socket URL gives the host root followed by
        // /ws/v2. A path without one, like "market/get-product-configs", is appended after the
        // base's last '/'.
        return new EndpointData(new Uri(new Uri(baseUrl), path), securityType);
    }

    private static string GetQueryStringWithoutNull(IRequest request)
    {
        if (request == null)
        {
            throw new Exception("request cannot be null");
        }

        var serializedSettings = JsonConvert.SerializeObject(request, _camelCaseSettings);
        // The JSON round trip turns the request into a JObject whose names follow the camel-case
        // resolver; properties that were null are already absent, having been dropped during
        // serialization.
        var jsonObject = (JObject)JsonConvert.DeserializeObject(serializedSettings, _camelCaseSettings);

        // Each property becomes name=value in serialization order, joined by '&'. Only values are
        // URL-encoded, and spaces become '+'. For example, ContractCode "A B" and Size 200 give
        // contractCode=A+B&size=200.
        return string.Join("&", jsonObject.Children().Cast<JProperty>()
                        .Where(a => a.Value is not null)
                        .Select(a => $"{a.Name}={WebUtility.UrlEncode(a.Value.ToString())}"));
    }
}
