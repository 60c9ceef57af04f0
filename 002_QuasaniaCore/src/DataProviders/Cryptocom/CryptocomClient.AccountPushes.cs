/*
 * Turns private account messages from the exchange into updates of local assets and orders, and
 * signs authenticated requests. Balance messages update the default sub-account's assets and then
 * raise AccountChanged with session profit and loss. Open-order messages update only orders
 * already held in _orderCollection and raise OrderStatusChanged for each one. Numeric fields
 * arrive as strings, are parsed with the invariant culture, and become zero when they are missing
 * or cannot be parsed. GetSignature reads a request object's JSON-named properties by reflection,
 * sorts them by name, and computes an HMAC-SHA256 of method, id, API key, parameters and nonce;
 * GetWebSocketPayload uses it to build the auth request.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Cryptocom.Models;
using Quasania.Core.DataProviders.Cryptocom.Models.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.Shared;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Request;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response;
using Quasania.Core.DataProviders.Utility;
using Quasania.Chart.Classes;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Model.Const;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Cryptocom;

public partial class CryptocomClient : CommonClient
{
    /// <summary>
    /// Only the first entry of Result.Data is read; its position balances drive the asset updates
    /// and its session totals drive the account event.
    /// </summary>
    private void ProcessBalanceResponse(CryptocomResponse<CryptocomInstrumentResultBase<BalanceResponse>> cryptocomResponse)
    {
        // Returns early when the response is null, has no data, or its first entry has no
        // balances; AccountChanged is not raised in these cases.
        if (cryptocomResponse == null || !cryptocomResponse.Result.Data.Any() || !cryptocomResponse.Result.Data.First().PositionBalances.Any()) return;

        foreach (var item in cryptocomResponse.Result.Data.First().PositionBalances)
        {
            try
            {
                double quantity = 0;
                // NumberStyles.Float accepts exponents, so "1e-3" becomes 0.001; an empty or
                // unparseable value leaves quantity at 0.
                if (!string.IsNullOrEmpty(item.Quantity) && double.TryParse(item.Quantity, NumberStyles.Float, CultureInfo.InvariantCulture, out double quantityParsed))
                {
                    quantity = quantityParsed;
                }

                Asset asset;

                // An instrument not seen before is added only if its balance is non-zero, while a
                // known asset that drops to 0 stays in the collection with Balance 0.
                if (!_assetCollection.ContainsKey(item.InstrumentName))
                {
                    if (quantity == 0) continue;

                    asset = new();
                    _assetCollection.Add(item.InstrumentName, asset);
                }
                else
                    asset = _assetCollection[item.InstrumentName];

                asset.AssetName = item.InstrumentName;
                asset.Balance = quantity;
                // The client's one sub-account holds the balances the Account tab lists.
                SubAccounts[ModelConstants.DEFAULT_SUBACCOUNT].AddAsset(asset);

                // Raised once for each balance entry that reaches this point, including entries
                // for known assets whose value is unchanged.
                AssetChanged?.Invoke(this, new AssetChangedResponse
                {
                    Asset = asset
                });

            }
            catch (Exception)
            {
                // An exception while handling one balance entry skips only that entry; the
                // remaining entries and the account event still run.
                continue;
            }
        }

        // Missing or unparseable totals are reported as 0, so the event cannot tell "no data"
        // apart from a real zero.
        double realized = 0;
        double unrealized = 0;

        if (!string.IsNullOrEmpty(cryptocomResponse.Result.Data.First().TotalSessionRealizedPnl) && double.TryParse(cryptocomResponse.Result.Data.First().TotalSessionRealizedPnl, NumberStyles.Float, CultureInfo.InvariantCulture, out double realizedParsed))
        {
            realized = realizedParsed;
        }

        if (!string.IsNullOrEmpty(cryptocomResponse.Result.Data.First().TotalSessionUnrealizedPnl) && double.TryParse(cryptocomResponse.Result.Data.First().TotalSessionUnrealizedPnl, NumberStyles.Float, CultureInfo.InvariantCulture, out double unpnl))
        {
            unrealized = unpnl;
        }

        AccountChanged?.Invoke(this, new AccountChangedResponse()
        {
            Realized = realized,
            Unrealized = unrealized
        });
    }
    /// <summary>
    /// Updates local orders from an open-orders message; exchange orders with no matching local
    /// order produce no event.
    /// </summary>
    private void ProcessOpenOrdersResponse(CryptocomResponse<CryptocomInstrumentResultBase<OpenOrder>> cryptocomResponse)
    {
        if (cryptocomResponse == null || !cryptocomResponse.Result.Data.Any()) return;

        foreach (var item in cryptocomResponse.Result.Data)
        {
            // Only orders whose client id carries the terminal's prefix (GetOrderId) are handled;
            // all other exchange orders are ignored.
            if (!item.ClientOrderId.StartsWith(IdConverter.CLORDID)) continue;

            try
            {
                var response = item;

                Order? order = null;

                // Matching is by client order id, the same key the local order was stored under.
                if (_orderCollection.ContainsKey(response.ClientOrderId))
                {
                    order = _orderCollection[response.ClientOrderId];
                }

                if (order != null)
                {
                    double size = 0;
                    double quantity = 0;
                    double price = 0;
                    double openPrice = 0;
                    long id = 0;
                    double stopPrice = 0;

                    // CumulativeQuantity is the executed amount, while Quantity is the amount
                    // requested.
                    if (!string.IsNullOrEmpty(item.CumulativeQuantity) && double.TryParse(item.CumulativeQuantity, NumberStyles.Float, CultureInfo.InvariantCulture, out double s))
                    {
                        size = s;
                    }

                    if (!string.IsNullOrEmpty(item.Quantity) && double.TryParse(item.Quantity, NumberStyles.Float, CultureInfo.InvariantCulture, out double q))
                    {
                        quantity = q;
                    }

                    if (!string.IsNullOrEmpty(item.AveragePrice) && double.TryParse(item.AveragePrice, NumberStyles.Float, CultureInfo.InvariantCulture, out double p))
                    {
                        price = p;
                    }

                    if (!string.IsNullOrEmpty(item.LimitPrice) && double.TryParse(item.LimitPrice, NumberStyles.Float, CultureInfo.InvariantCulture, out double op))
                    {
                        openPrice = op;
                    }

                    // Parsed as a long with Float style, so a value with a fraction or out of
                    // range leaves RealId at 0 while Sid still keeps the raw string.
                    if (!string.IsNullOrEmpty(item.OrderId) && long.TryParse(item.OrderId, NumberStyles.Float, CultureInfo.InvariantCulture, out long idParsed))
                    {
                        id = idParsed;
                    }

                    if (!string.IsNullOrEmpty(item.RefPrice) && double.TryParse(item.RefPrice, NumberStyles.Float, CultureInfo.InvariantCulture, out double stopPriceParsed))
                    {
                        stopPrice = stopPriceParsed;
                    }

                    // Market orders take the executed amount and all other types the requested
                    // amount; a market order with Quantity "2" and CumulativeQuantity "1.5" ends
                    // with 1.5.
                    if (order.OrderType == OrderType.Market)
                    {
                        order.Quantity = size;
                    }
                    else
                    {
                        order.Quantity = quantity;
                    }

                    order.OrderState = GetOrderState(response.Status);
                    order.AccountType = AccountType.Exchange;
                    order.RealId = id;
                    order.Sid = item.OrderId;

                    // This runs before the price branches, so a StopLimit order that the exchange
                    // now reports as LIMIT takes the Limit branch and gets only LimitPrice set.
                    if (order.OrderType == OrderType.StopLimit && response.OrderType == CryptocomOrderType.LIMIT)
                    {
                        order.OrderType = OrderType.Limit;
                    }

                    // Executed orders get the fill time from UpdateTime in Unix milliseconds and
                    // the average price as FillPrice; their limit and stop prices are left as they
                    // were.
                    if (order.OrderState == OrderState.Executed)
                    {
                        order.OrderFillDate = DateTimeOffset.FromUnixTimeMilliseconds(response.UpdateTime).DateTime;
                        order.FillPrice = price;
                    }
                    else
                    {
                        if (order.OrderType == OrderType.Limit)
                        {
                            order.LimitPrice = openPrice;
                        }

                        if (order.OrderType == OrderType.StopLimit)
                        {
                            order.LimitPrice = openPrice;
                            order.StopPrice = stopPrice;
                        }

                        if (order.OrderType == OrderType.Stop)
                        {
                            order.StopPrice = stopPrice;
                        }
                    }

                    // One event per matched order, sent after all its fields have been updated.
                    OrderStatusChanged.Invoke(this, new OrderStatusChangedResponse()
                    {
                        Order = order
                    });
                }
            }
            catch (Exception)
            {
                continue;
            }


        }
    }
    private async void ProcessOpenPositionsResponse(CryptocomResponse<CryptocomInstrumentResultBase<CryptocomPositionResponse>> cryptocomResponse)
    {
        if (cryptocomResponse == null || !cryptocomResponse.Result.Data.Any()) return;

    }

    /// <summary>
    /// Builds the hex HMAC-SHA256 signature for a request: only public instance properties with a
    /// JsonProperty attribute and a non-null value are included, keyed by their JSON name.
    /// </summary>
    public string GetSignature<T>(T requestParams, string id, string requestMethod, string nonce) where T : class
    {
        var paramsString = new Dictionary<string, string>();

        foreach (var property in requestParams.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            var paramAttribute = property.GetCustomAttribute(typeof(JsonPropertyAttribute)) as JsonPropertyAttribute;
            if (paramAttribute == null || property.GetValue(requestParams) == null) continue;

            // For collections other than string, only the first element's ToString() is signed.
            if (typeof(IEnumerable).IsAssignableFrom(property.PropertyType) && property.PropertyType != typeof(string))
            {
                var asdf = (property.GetValue(requestParams) as IEnumerable<object>).ToList();
                paramsString.Add(paramAttribute.PropertyName, asdf[0].ToString());
            }
            else
            {

                var value = property.GetValue(requestParams);
                var valueType = value.GetType();
                // Enum values are signed by their EnumMember value instead of their C# name, so
                // the signed text matches the text sent in the request.
                if(!valueType.IsEnum)
                {
                    paramsString.Add(paramAttribute.PropertyName, property.GetValue(requestParams).ToString());
                }
                else
                {
                    var attribute = (EnumMemberAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EnumMemberAttribute), false);
                    paramsString.Add(paramAttribute.PropertyName, attribute[0].Value);
                }
            }
        }

        // Parameters are signed in ascending key order, so the property order in the request class
        // does not change the result.
        var orderByAlphabetical = paramsString.OrderBy(x => x.Key);
        var concatenatedParamsString = new StringBuilder();

        foreach (var param in orderByAlphabetical)
        {
            // Key and value are joined with no separator, so {b: "2", a: "1"} becomes "a1b2".
            concatenatedParamsString.Append(param.Key).Append(param.Value);
        }

        // The parts must keep this order: method, id, API key, sorted parameters, nonce.
        string push = $"{requestMethod}{id}{_apiKey}{concatenatedParamsString}{nonce}";

        byte[] hash;

        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(_secretKey)))
        {
            hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(push));
        }

        var signature = new StringBuilder(hash.Length * 2);

        // Two lowercase hex digits per byte, so the 32-byte hash becomes a 64-character string.
        foreach (byte b in hash)
            signature.AppendFormat("{0:x2}", b);

        return signature.ToString();
    }
    public override string[] GetSupportedTypes() => new string[] { ProviderTypeNames.Cryptocom };

    /// <summary>
    /// Builds the public/auth request. The calling thread is blocked for 300 ms before the nonce is
    /// taken from the current UTC time in milliseconds.
    /// </summary>
    public WebsocketPrivateRequestPayload GetWebSocketPayload()
    {
        Thread.Sleep(300);
        var nonce = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        var body = new WebsocketRequestPayloadParams();

        // The id 1 and the method name here must be the same values passed to GetSignature, or the
        // signature will not match the request that is sent.
        return new WebsocketPrivateRequestPayload
        {
            Id = 1,
            Nonce = nonce,
            Params = null,
            ApiKey = _apiKey,
            Method = "public/auth",
            Signature = GetSignature(body, 1.ToString(), "public/auth", nonce.ToString()),
        };
    }

    /// <summary>
    /// Static, so every CryptocomClient instance shares these order books; ConcurrentDictionary
    /// allows access from several threads at once.
    /// </summary>
    private static readonly ConcurrentDictionary<string, OrderBook> futuresOrderBooks = new();
    private static readonly ConcurrentDictionary<string, OrderBook> spotOrderbooks = new();
}
