/*
 * Refreshes this client's account balances and submits futures orders for BitGet. GetAccount works
 * through the spot, futures and cross-margin asset lists in that order. For each non-empty list it
 * raises AccountChanged with zero profit values. It then adds that list's assets to the matching
 * sub-account and raises AssetChanged for each one. CreateOrder turns an Order into a signed JSON
 * futures order request and posts it through the API processor, which expects HTTP 200.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Core.ViewModels.DataSeries;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.BitGet;

public partial class BitGetClient : CommonClient
{       

    public async Task GetAccount()
    {
        // Every sub-account is cleared before any asset request is sent.
        foreach (var subAccount in SubAccounts.Values)
        {
            subAccount.Clear();
        }
        
        var spotResult = await GetSpotAssets();
                                
        var futuresResult = await GetFuturesAssets();
        
        if (spotResult != null && spotResult.Data.Count > Zero)
        {
            // Both values stay zero, so this event never carries computed profit figures.
            double unrealized = Zero, realized = Zero;
                    
            AccountChanged?.Invoke(this, new AccountChangedResponse {Unrealized = unrealized, Realized = realized});

            // If no entry in the list uses the settle coin, none of the spot assets are added.
            if (spotResult.Data.Any(a => a.Coin == SettleCoin))
            {
                foreach (var asset in spotResult.Data)
                {
                    // An asset is skipped when its coin name is itself a key in SubAccounts.
                    if (SubAccounts.ContainsKey(asset.Coin) == false)
                    {
                        var assetPosition = new Asset
                        {
                            AssetName = asset.Coin, 
                            Balance = asset.Available,
                            SubAccount = SubAccountBitGetSpot
                        };
                
                        SubAccounts[SubAccountBitGetSpot].AddAsset(assetPosition);
                        
                        AssetChanged?.Invoke(this, new AssetChangedResponse {Asset = assetPosition});
                    }
                }
            }
        }

        if (futuresResult != null && futuresResult.Data.Count > Zero)
        {
            double unrealized = Zero, realized = Zero;
                    
            AccountChanged?.Invoke(this, new AccountChangedResponse {Unrealized = unrealized, Realized = realized});
                                
            if (futuresResult.Data.Any(a => a.MarginCoin == SettleCoin))
            {
                foreach (var asset in futuresResult.Data)
                {
                    if (SubAccounts.ContainsKey(asset.MarginCoin) == false)
                    {
                        var assetPosition = new Asset
                        {
                            AssetName = asset.MarginCoin,
                            Balance = asset.Available,
                            SubAccount = SubAccountBitGetFutures
                        };
                
                        SubAccounts[SubAccountBitGetFutures].AddAsset(assetPosition);
                        
                        AssetChanged?.Invoke(this, new AssetChangedResponse {Asset = assetPosition});
                    }
                }
            }
        }
                                
        // The cross-margin request is sent only after the spot and futures results have been
        // applied and their events raised.
        var crossMarginResult = await GetCrossMarginAssets();

        if (crossMarginResult != null && crossMarginResult.Data.Count > Zero)
        {
            double unrealized = Zero, realized = Zero;
                    
            AccountChanged?.Invoke(this, new AccountChangedResponse {Unrealized = unrealized, Realized = realized});

            if (crossMarginResult.Data.Any(a => a.Coin == SettleCoin))
            {
                foreach (var asset in crossMarginResult.Data)
                {
                    if (SubAccounts.ContainsKey(asset.Coin) == false)
                    {
                        var assetPosition = new Asset
                        {
                            AssetName = asset.Coin,
                            Balance = asset.Available,
                            SubAccount = SubAccountBitGetCross
                        };
                
                        SubAccounts[SubAccountBitGetCross].AddAsset(assetPosition);

                        AssetChanged?.Invoke(this, new AssetChangedResponse {Asset = assetPosition});
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// The quote quantity is set on the order itself, both before and after the request is built,
    /// before the request is signed and posted.
    /// </summary>
    public async Task CreateOrder(Order order, ITradingOptions? options = null)
    {
        // Options of any other type become null here. The request then uses the order's own time
        // in force, with post-only off and reduce-only set to NO.
        var executionOptions = options as CommonTradingOptions;
        
        var endpoint = BitGetEndpoints.CreateFuturesOrder();
        
        // For base-currency orders the quote value is the quantity times the order price, e.g. 0.5
        // × 60000 = 30000.
        if (order.QntType == QntType.BaseCurrency)
            order.QuoteQuantity = order.Quantity * GetOrderPrice(order);

        // MinLotSize must have a value here, or reading Value throws before the size check runs.
        if (!CreateOrderSizeChecker(order.Quantity, order.Instrument.MinLotSize!.Value, false))
            throw new BitGetException($"Order quantity is incompatible with instrument min lot size {order.Instrument.MinLotSize}");
        
        var request = new SubmitFuturesOrderRequest
        {
            Symbol = order.Instrument.Symbol,
            ProductType = DEFAULT_FUTURES_PRODUCT,
            MarginCoin = SettleCoin,
        };

        // Base-currency orders send their quantity as the size. Other orders send the value that
        // GetQuoteValue derives.
        request.Size = order.QntType == QntType.BaseCurrency ? 
            order.Quantity :
            GetQuoteValue(order, order.Instrument.Type);
        
        request.Price = order.OrderType is OrderType.Limit ? order.LimitPrice : null;
        // Investment is sent as a buy. Every other action is sent as a sell.
        request.Side = order.OrderAction is OrderAction.Buy or OrderAction.Investment  ? BitGetOrderSide.buy : BitGetOrderSide.sell;
        request.OrderType = order.OrderType is OrderType.Limit ? BitGetOrderType.limit : BitGetOrderType.market;
        // The order's Guid becomes the client order id, which links the exchange order back to
        // this Order.
        request.ClientOid = order.Guid;
        request.Force = 
            executionOptions != null ? 
                GetForce(executionOptions.TimeInForce, executionOptions.PostOnly) : 
                GetForce(order.TimeInForce, false);
        request.ReduceOnly = executionOptions?.ReduceOnly == true ? BitGetReduceOnly.YES : BitGetReduceOnly.NO;

        // For quote-currency orders the quote quantity is recomputed from the size actually sent.
        // For example, a size of 2 at a price of 100 gives 200.
        if (order.QntType is QntType.QuoteCurrency)
            order.QuoteQuantity = request.Size * GetOrderPrice(order);

        // The body is serialized once, so the signed string and the posted content are the same
        // text.
        var jsonRequest = JsonConvert.SerializeObject(request, Formatting.None);
        var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        // The signature covers the timestamp, HTTP method, path, query and body. The same
        // timestamp is passed with the post as a string, so the two must match.
        var signature = GetSignature(timestamp, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, 
            endpoint.Uri.Query, jsonRequest);

        // The response is read as an order-id wrapper, but this method does not return it.
        await _apiProcessor.ProcessPostRequest<BitGetResponseWrapper<OrderIdsResponse>>(endpoint, (int)HttpStatusCode.OK,
            new StringContent(jsonRequest, Encoding.UTF8, "application/json"), timestamp.ToString(), signature);
    }
}
