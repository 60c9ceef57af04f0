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
/// Endpoint paths are relative and carry no host. Spot, cross and futures paths belong under
/// different base URLs, so the caller must pair each path with the right one.
/// </summary>
public class HtxEndpoints
{
    /// <summary>
    /// Property names become camelCase in query keys. Null members are left out. Floats parse as
    /// decimal, so a value like 0.1 is not widened to double text.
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
    public const string WebSocketPublicUrlFuture = "wss://api.hbdm.com/linear-swap-ws";
    public const string WebSocketPublicUrlSpot = "wss://api.huobi.pro/ws";
    
    public static class General
    {
        public static EndpointData GetInstrumentsInfo(MarketType marketType)
        {
            // Any market type other than Spot or Future falls back to the spot symbol list.
            if (marketType == MarketType.Spot)
                return new EndpointData("/v1/common/symbols", EndpointSecurityType.ApiKey);
            else if (marketType == MarketType.Future)
                return new EndpointData("/linear-swap-api/v1/swap_contract_info", EndpointSecurityType.ApiKey);
            else
                return new EndpointData("/v1/common/symbols", EndpointSecurityType.ApiKey);
        }

        public static EndpointData GetMarketSymbolSpot()
        {
            // This path has no leading slash, unlike the others, so it depends on how the caller
            // joins it to a base URL.
            return new EndpointData("market/get-product-configs", EndpointSecurityType.ApiKey);
        }

        public static EndpointData GetTickersSpot()
        {
            return new EndpointData("/market/tickers", EndpointSecurityType.ApiKey);
        }

        public static EndpointData GetKlinesCandlesticks(HtxSwapKlineRequest request)
        {
            // The query string has no leading "?", so the path below is followed directly by
            // "key=value&…". If the request has no non-null members, the path gets nothing
            // appended.
            var query = GetQueryStringWithoutNull(request);
            return new EndpointData($"/linear-swap-ex/market/history/kline{query}", EndpointSecurityType.ApiKey);
        }

        public static EndpointData GetTickersSwap()
        {
            return new EndpointData($"/linear-swap-ex/market/detail/batch_merged", EndpointSecurityType.ApiKey);
        }
    }

    public static class WebSocket
    {
        public static EndpointData GetPublicStream()
        {
            return new EndpointData($"/linear-swap-ws", EndpointSecurityType.ApiKey);
        }

        public static EndpointData GetSpotPublicStream()
        {
            return new EndpointData($"/ws", EndpointSecurityType.ApiKey);
        }

        public static EndpointData GetPrivateStream()
        {
            return new EndpointData($"/linear-swap-notification", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetSpotPrivateStream()
        {
            return new EndpointData($"/ws/v2", EndpointSecurityType.Parameters);
        }
    }

    public static class Account
    {
        public static EndpointData GetAccounts()
        {
            return new EndpointData($"/v1/account/accounts", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetAccountBalance(long accountId)
        {
            return new EndpointData($"/v1/account/accounts/{accountId}/balance", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetAccountInfo()
        {
            return new EndpointData($"/linear-swap-api/v1/swap_account_info", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetBalanceValuation(string valuationAsset = "USDT")
        {
            // valuationAsset is inserted without URL encoding. Defaults to USDT.
            return new EndpointData($"/v2/account/valuation?valuationAsset={valuationAsset}", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetCrossMarginAccountBalance()
        {
            return new EndpointData($"/v1/cross-margin/accounts/balance", EndpointSecurityType.Parameters);
        }
    }

    public static class Trade
    {
        public static EndpointData GetPositions()
        {
            return new EndpointData($"/linear-swap-api/v1/swap_cross_position_info", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetActiveFutureOrders(int pageIndex = 1, int pageSize = 50)
        {
            // Paging defaults to page 1 with 50 orders per page. Both values are inserted into the
            // query as given.
            return new EndpointData($"/linear-swap-api/v3/swap_cross_openorders?page_index={pageIndex}&page_size={pageSize}", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetActiveFutureStopOrders()
        {
            return new EndpointData($"/linear-swap-api/v1/swap_cross_trigger_openorders", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetOrderDetails(string orderId)
        {
            return new EndpointData($"/v1/order/orders/{orderId}", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetActiveSpotOrders()
        {
            return new EndpointData($"/v1/order/openOrders", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetActiveSpotStopOrders()
        {
            return new EndpointData($"/v1/algo-orders/openOrders", EndpointSecurityType.Parameters);
        }

        public static EndpointData CreateSpotOrder()
        {
            return new EndpointData($"/v1/order/orders/place", EndpointSecurityType.Parameters);
        }

        public static EndpointData CreateSpotStopOrder()
        {
            return new EndpointData($"/v2/algo-orders", EndpointSecurityType.Parameters);
        }

        public static EndpointData CreateSpotAutoMarginOrder()
        {
            return new EndpointData($"/v1/account/transfer/primary-margin-subuser", EndpointSecurityType.Parameters);
        }

        public static EndpointData CreateFutureOrder()
        {
            return new EndpointData($"/linear-swap-api/v1/swap_cross_order", EndpointSecurityType.Parameters);
        }

        public static EndpointData CreateFutureTriggerOrder()
        {
            return new EndpointData($"/linear-swap-api/v1/swap_cross_trigger_order", EndpointSecurityType.Parameters);
        }


        public static EndpointData CancelSpotOrder(string orderId, string symbol)
        {
            // orderId and symbol are inserted into the path and query without encoding.
            return new EndpointData($"/v1/order/orders/{orderId}/submitcancel?symbol={symbol}", EndpointSecurityType.Parameters);
        }

        public static EndpointData CancelSpotStopOrder()
        {
            return new EndpointData($"/v2/algo-orders/cancellation", EndpointSecurityType.Parameters);
        }

        public static EndpointData CancelFutureOrder()
        {
            return new EndpointData($"/linear-swap-api/v1/swap_cross_cancel", EndpointSecurityType.Parameters);
        }

        public static EndpointData CancelFutureStopOrder()
        {
            return new EndpointData($"/linear-swap-api/v1/swap_cross_trigger_cancel", EndpointSecurityType.Parameters);
        }


        public static EndpointData SwitchPositionMode()
        {
            return new EndpointData($"/linear-swap-api/v1/swap_cross_switch_position_mode", EndpointSecurityType.Parameters);
        }

        public static EndpointData RepayLoan()
        {
            return new EndpointData($"/v1/account/history:repay", EndpointSecurityType.Parameters);
        }

        public static EndpointData SwitchCrossLeverage()
        {
            return new EndpointData($"/linear-swap-api/v1/swap_cross_switch_lever_rate", EndpointSecurityType.Parameters);
        }

        public static EndpointData GetCrossPositionLimit()
        {
            return new EndpointData($"/linear-swap-api/v1/swap_cross_position_limit", EndpointSecurityType.Parameters);
        }
    }

    /// <summary>
    /// Builds "name=value" pairs joined by "&amp;" from the request's serialized JSON properties.
    /// Values are URL-encoded. For example, a request with period "1min" and size 10 gives
    /// "period=1min&amp;size=10".
    /// </summary>
    private static string GetQueryStringWithoutNull(IRequest request)
    {
        // A null request fails here before serialization.
        if (request == null)
        {
            throw new Exception("request cannot be null");
        }

        // Serializing and parsing back gives JSON in which nulls are already removed and names are
        // camelCased, so the pairs use the wire names.
        var serializedSettings = JsonConvert.SerializeObject(request, _camelCaseSettings);
        // The cast assumes the request serializes to a JSON object. A request that serializes to
        // an array or a primitive would fail here.
        var jsonObject = (JObject)JsonConvert.DeserializeObject(serializedSettings, _camelCaseSettings);

        // The null check only skips C# nulls. A JSON null token is a non-null JValue, but
        // NullValueHandling.Ignore already keeps such tokens out. Nested objects are written as
        // their JSON text before encoding.
        return string.Join("&", jsonObject.Children().Cast<JProperty>()
                        .Where(a => a.Value is not null)
                        .Select(a => $"{a.Name}={WebUtility.UrlEncode(a.Value.ToString())}"));
    }
}
