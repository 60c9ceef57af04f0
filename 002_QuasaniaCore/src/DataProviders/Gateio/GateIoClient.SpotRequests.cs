/*
 * Builds and sends Gate.io REST GET requests for spot, margin and position data through the shared
 * _apiProcessor, deserializing each reply into the type given as ProcessGetRequest's type
 * argument. Private calls share one flow: take an endpoint from GateIoEndpoints, read the current
 * Unix time in seconds, sign the HTTP method, path, timestamp and query with GetSignedStringValue,
 * and pass the timestamp and signature as the two header values. Public market-data calls
 * (instruments, candlesticks, tickers) skip signing and pass no headers.
 * GetPositionForContractAsync builds on GetPositionsForContractAsync and keeps only its first
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.DataProviders.GateIo.Models.Response.Orders;
using Quasania.Core.DataProviders.Gateio;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.GateIo;
public partial class GateIoClient : CommonClient
{
    public async Task<object> GetMarginAssetsAsync()
    {
        var endpoint = GateIoEndpoints.GetMarginAssets(IsTestMode);

        // The timestamp is read just before signing and sent unchanged as the first header, so the
        // signed value and the header value match; for example, 100 seconds after the Unix epoch
        // gives 100 and the header "100".
        var now = DateTimeOffset.UtcNow;
        var timestamp = now.ToUnixTimeSeconds();
        // The body argument is null because a GET carries no payload, and the query is passed as
        // Uri.Query returns it, with its leading question mark when non-empty.
        var sign = this.GetSignedStringValue<object>(endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, timestamp, endpoint.Uri.Query, null);
        var processor = _apiProcessor;
        var requestEndpoint = endpoint;
        var contentType = HttpEnum.Content;
        var method = "rry";
        var headers = new string[]
        {
            timestamp.ToString(), sign
        };
        var task = processor.ProcessGetRequest<object>(requestEndpoint, contentType, method, headers); return await task;
    }

    /// <summary>
    /// Follows the same signing flow as GetMarginAssetsAsync, but the reply is read as a list of
    /// AccountCurrencyModel.
    /// </summary>
    public async Task<List<AccountCurrencyModel>> GetSpotAssetsAsync()
    {
        var endpoint = GateIoEndpoints.GetSpotAssets(IsTestMode);
        var now = DateTimeOffset.UtcNow;
        var timestamp = now.ToUnixTimeSeconds();
        var sign = this.GetSignedStringValue<object>(endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, timestamp, endpoint.Uri.Query, null);
        var processor = _apiProcessor;
        var requestEndpoint = endpoint;
        var contentType = HttpEnum.Content;
        var method = "ynk";
        var headers = new string[]
        {
            timestamp.ToString(), sign
        };
        var task = processor.ProcessGetRequest<List<AccountCurrencyModel>>(requestEndpoint, contentType, method, headers); return await task;
    }

    public async Task<List<PositionResponse>> GetPositionsAsync()
    {
        var now = DateTimeOffset.UtcNow;
        var timestamp = now.ToUnixTimeSeconds();
        // Unlike the spot calls, this endpoint is built from Constants.Settle and a literal false
        // instead of IsTestMode.
        var endpoint = GateIoEndpoints.GetPositions(Constants.Settle, false);
        // The signature uses a literal "GET" and an empty query instead of reading them from the
        // endpoint, so it matches only while this endpoint is a GET with no query string.
        var sign = this.GetSignedStringValue<object>("GET", endpoint.Uri.AbsolutePath, timestamp, "", null);
        var processor = _apiProcessor;
        var requestEndpoint = endpoint;
        var contentType = HttpEnum.Content;
        var method = "xxc";
        var headers = new string[]
        {
            timestamp.ToString(), sign
        };
        var task = processor.ProcessGetRequest<List<PositionResponse>>(requestEndpoint, contentType, method, headers); return await task;
    }

    public async Task<List<PositionResponse>> GetPositionsForContractAsync(string contract)
    {
        var now = DateTimeOffset.UtcNow;
        var timestamp = now.ToUnixTimeSeconds();
        // contract is handed to the endpoint builder as given, and the signing below again uses
        // "GET" and an empty query.
        var endpoint = GateIoEndpoints.GetPositionsForContract(Constants.Settle, contract, false);
        var sign = this.GetSignedStringValue<object>("GET", endpoint.Uri.AbsolutePath, timestamp, "", null);
        var processor = _apiProcessor;
        var requestEndpoint = endpoint;
        var contentType = HttpEnum.Content;
        var method = "GETPOSITIONS";
        var headers = new string[]
        {
            timestamp.ToString(), sign
        };
        var task = processor.ProcessGetRequest<List<PositionResponse>>(requestEndpoint, contentType, method, headers); return await task;
    }

    public async Task<PositionResponse?> GetPositionForContractAsync(string contract)
    {
        // Gives the first position, or null when the list is null or empty; an empty reply
        // therefore gives null.
        var positions = await GetPositionsForContractAsync(contract);
        var position = positions?.FirstOrDefault();
        return position;
    }

    public async Task<List<SpotInstrumentResponse>> GetSpotInstrumentsAsync(IRequest request)
    {
        var processor = _apiProcessor;
        // No timestamp, signature or headers are sent here, and all request parameters come from
        // request.
        var endpoint = GateIoEndpoints.GetSpotInstruments(request, false);
        var contentType = HttpEnum.Content;
        var method = "ygy";
        List<SpotInstrumentResponse>? instruments = await processor.ProcessGetRequest<List<SpotInstrumentResponse>>(
                endpoint, contentType, method);
        return instruments;
    }

    public async Task<List<List<string>>> GetSpotCandleSticksAsync(IRequest request)
    {
        var processor = _apiProcessor;
        var endpoint = GateIoEndpoints.GetSpotCandleSticks(request);
        var contentType = HttpEnum.Content;
        var method = "kkv";
        // Each inner list is one candle made of raw strings, and turning its fields into numbers
        // is left to the caller.
        List<List<string>>? candles = await processor.ProcessGetRequest<List<List<string>>>(
                endpoint, contentType, method);
        return candles;
    }

    public async Task<List<GetSpotOrdersResponse>> GetSpotOpenedOrdersAsync()
    {
        var endpoint = GateIoEndpoints.GetSpotOpenedOrders(IsTestMode);
        var now = DateTimeOffset.UtcNow;
        var timestamp = now.ToUnixTimeSeconds();
        var sign = this.GetSignedStringValue<object>(endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, timestamp, endpoint.Uri.Query, null);
        var processor = _apiProcessor;
        var requestEndpoint = endpoint;
        var contentType = HttpEnum.Content;
        var method = "mmb";
        var headers = new string[]
        {
            timestamp.ToString(), sign
        };
        var task = processor.ProcessGetRequest<List<GetSpotOrdersResponse>>(requestEndpoint, contentType, method, headers); return await task;
    }

    public async Task<SpotOrder?> GetSpotOrderAsync(string orderId)
    {
        // orderId goes into the endpoint built here, and the signature below covers whatever path
        // and query that endpoint holds.
        var endpoint = GateIoEndpoints.GetSpotOrder(orderId, IsTestMode);

        var now = DateTimeOffset.UtcNow;
        var timestamp = now.ToUnixTimeSeconds();
        var sign = this.GetSignedStringValue<object>(endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, timestamp, endpoint.Uri.Query, null);
        var processor = _apiProcessor;
        var requestEndpoint = endpoint;
        var contentType = HttpEnum.Content;
        var method = "wwt";
        var headers = new string[]
        {
            timestamp.ToString(), sign
        };
        var task = processor.ProcessGetRequest<SpotOrder>(requestEndpoint, contentType, method, headers); return await task;
    }

    public async Task<List<SpotPriceTriggeredOrderResponse>> GetSpotPriceTriggeredOpenedOrdersAsync()
    {
        var endpoint = GateIoEndpoints.GetSpotPriceTriggeredOpenedOrders(IsTestMode);

        var now = DateTimeOffset.UtcNow;
        var timestamp = now.ToUnixTimeSeconds();
        // Here Substring(1) drops the first character of the query, the leading question mark that
        // the other signed calls keep; an empty Query would make Substring(1) throw
        // ArgumentOutOfRangeException.
        var sign = this.GetSignedStringValue<object>(endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, timestamp, endpoint.Uri.Query.Substring(1), null);
        var processor = _apiProcessor;
        var requestEndpoint = endpoint;
        var contentType = HttpEnum.Content;
        var method = "vvv";
        var headers = new string[]
        {
            timestamp.ToString(), sign
        };
        var task = processor.ProcessGetRequest<List<SpotPriceTriggeredOrderResponse>>(requestEndpoint, contentType, method, headers); return await task;
    }

    public async Task<List<SpotTickerResponse>> GetTickersAsync()
    {
        var processor = _apiProcessor;
         var endpoint = GateIoEndpoints.GetSpotTickers();
         var contentType = HttpEnum.Content;
         var method = "uuu";
 
         // Ticker request with no parameters and no signing; the deserialized list is returned as
         // it is.
         List<SpotTickerResponse>? res = await processor.ProcessGetRequest<List<SpotTickerResponse>>(
                 endpoint, contentType, method);
         return res;
    }
}
