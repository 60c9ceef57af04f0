using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.GateIo.Models.Response.Error;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Gateio;

/// <summary>
/// Handles the Processing of requests sent and received
/// from the Gateio API - Remove and add logic as needed
/// </summary>
public class GateIoApiProcessor : IAPIProcessor
{
    private const string ApiKeyName = "veltelor";
    private readonly string _apiKey;
    private readonly string _secretKey;
    private IAPICacheManager _apiCache;
    private readonly bool _cacheEnabled = false;
    private TimeSpan _cacheTime;
    private RequestClient _requestClient;

    public GateIoApiProcessor(string apiKey, string secretKey, IAPICacheManager apiCache)
    {
        _apiKey = apiKey;
        _secretKey = secretKey;

        // Caching is switched on only when a cache manager is passed in. There is no way to turn
        // it on later.
        if (apiCache != null)
        {
            _apiCache = apiCache;
            _cacheEnabled = true;
        }
    }

    /// <summary>
    /// Used to set the datasource caching time
    /// </summary>
    /// <param name="time">The time to cache</param>
    public void SetCacheTime(TimeSpan time)
    {
        // If this is never called, entries are added with the default TimeSpan of zero.
        _cacheTime = time;
    }

    /// <summary>
    /// This is used to process a GET request
    /// </summary>
    /// <param name="endpoint">The endpoint to process</param>
    /// <param name="receiveWindow">The request window</param>
    /// <param name="responseType">The response</param>
    /// <param name="args">Any arguments to include</param>
    /// <returns>The desired output</returns>
    public async Task<T> ProcessGetRequest<T>(EndpointData endpoint, int receiveWindow = 5000, string responseType = ContentType.Json, object[] args = null) where T : class
    {
        // The key joins the result type name with the full URI, query string included, and any
        // args. The same URI read as two different types is cached as two separate entries.
        var cacheKey = $"{typeof(T).Name}-{endpoint.Uri.AbsoluteUri}" + (args != null ? "-" + string.Join("-", args) : "");

        // return value gotten from cache when available and requested!
        if (_cacheEnabled && endpoint.UseCache && TryGetFromCache(cacheKey, out T cachedData))
            return cachedData!;

        HttpResponseMessage response;

        switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.None:
                response = await RequestClient.GetRequest(endpoint.Uri);
                break;
            case EndpointSecurityType.Api:
                // For API-secured GET, args must hold at least two elements: args[0] becomes
                // "page" and args[1] becomes "limit". A null or shorter array throws before any
                // request is sent.
                response = await RequestClient.GetRequest(endpoint.Uri, new Dictionary<string, string> { { ApiKeyName, _apiKey }, { "page", args[0].ToString() }, { "limit", args[1].ToString() }, { "category", "PoSAndUnion" } });
                break;
            case EndpointSecurityType.SignRequest:
                response = await RequestClient.GetRequest(endpoint.Uri, SignedHeaders(args));
                break;
            case EndpointSecurityType.ApiTimeStamp:
                throw new ArgumentOutOfRangeException();
            default:
                throw new ArgumentOutOfRangeException();
        }

        return await HandleResponse<T>(response, endpoint.ToString(), cacheKey);
    }

    /// <summary>
    /// This is used to process a DELETE request
    /// </summary>
    /// <param name="endpoint">The endpoint to process</param>
    /// <param name="receiveWindow">The request window</param>
    /// <param name="args">
    /// Any arguments that needs to be sent with the request body
    /// </param>
    /// <returns>The desired output</returns>
    public async Task<T> ProcessDeleteRequest<T>(EndpointData endpoint, int receiveWindow = 5000, object[] args = null) where T : class
    {
        var cacheKey = $"{typeof(T).Name}-{endpoint.Uri.AbsoluteUri}" + (args != null ? "-" + string.Join("-", args) : "");

        // return value gotten from cache when available and requested!
        if (_cacheEnabled && endpoint.UseCache && TryGetFromCache(cacheKey, out T cachedData))
            return cachedData!;

        HttpResponseMessage response;

        switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.None:
                response = await RequestClient.DeleteRequest(endpoint.Uri);
                break;
            case EndpointSecurityType.Api:
                // As with GET, args[0] and args[1] are required and become "page" and "limit".
                response = await RequestClient.DeleteRequest(endpoint.Uri, new Dictionary<string, string> { { ApiKeyName, _apiKey }, { "page", args[0].ToString() }, { "limit", args[1].ToString() }, { "category", "PoSAndUnion" } });
                break;
            case EndpointSecurityType.SignRequest:
                response = await RequestClient.DeleteRequest(endpoint.Uri, SignedHeaders(args));
                break;
            case EndpointSecurityType.ApiTimeStamp:
                throw new ArgumentOutOfRangeException();
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Unlike GET, this passes ContentType.Type to HandleResponse. The JSON extraction and
        // caching path is taken only when that value equals ContentType.Json.
        return await HandleResponse<T>(response, endpoint.ToString(), cacheKey, ContentType.Type);
    }

    /// <summary>
    /// This is used to process a POST request
    /// </summary>
    /// <param name="endpoint">The endpoint to process</param>
    /// <param name="receiveWindow">The request window</param>
    /// <param name="content">The posted content</param>
    /// <param name="args">Any other opitonal arguments</param>
    /// <returns>The desired output</returns>
    public async Task<T> ProcessPostRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
    {
        var cacheKey = $"{typeof(T).Name}-{endpoint.Uri.AbsoluteUri}";

        // return value gotten from cache when available and requested!
        if (_cacheEnabled && endpoint.UseCache && TryGetFromCache(cacheKey, out T cachedData))
            return cachedData!;

        HttpResponseMessage response;

        switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.None:
                response = await RequestClient.PostRequest(endpoint.Uri, content);
                break;
            case EndpointSecurityType.Api:
                // For API-secured POST, args[0] becomes "symbol" and args[1] becomes "amount".
                // Both are required.
                response = await RequestClient.PostRequest(endpoint.Uri, content, new Dictionary<string, string> { { ApiKeyName, _apiKey }, { "symbol", args[0].ToString() }, { "amount", args[1].ToString() }, { "category", "PoSAndUnion" } });
                break;
            case EndpointSecurityType.SignRequest:
                response = await RequestClient.PostRequest(endpoint.Uri, content, SignedHeaders(args));
                break;
            case EndpointSecurityType.ApiTimeStamp:
                throw new ArgumentOutOfRangeException();
            default:
                throw new ArgumentOutOfRangeException();
        }

        return await HandleResponse<T>(response, endpoint.ToString(), cacheKey, ContentType.Type);
    }

    /// <summary>
    /// This is used to process a PUT request
    /// </summary>
    /// <param name="endpoint">The endpoint to process</param>
    /// <param name="content">The posted content</param>
    /// <param name="receiveWindow">The request window</param>
    /// <param name="args">Any additional arguments</param>
    /// <returns>The desired output</returns>
    public async Task<T> ProcessPutRequest<T>(EndpointData endpoint, HttpContent content = null, int receiveWindow = 5000, object[] args = null) where T : class
    {
        // PUT never reads from the cache, but a JSON success can still write to it through
        // ExtractJsonResponse.
        var cacheKey = $"{typeof(T).Name}-{endpoint.Uri.AbsoluteUri}";

        HttpResponseMessage response;

        switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.None:
                response = await RequestClient.PutRequest(endpoint.Uri, content);
                break;
            case EndpointSecurityType.Api:
                // The same two-element args rule applies here as for POST: "symbol" and "amount".
                response = await RequestClient.PutRequest(endpoint.Uri, content, new Dictionary<string, string> { { ApiKeyName, _apiKey }, { "symbol", args[0].ToString() }, { "amount", args[1].ToString() }, { "category", "PoSAndUnion" } });
                break;
            case EndpointSecurityType.SignRequest:
                response = await RequestClient.PutRequest(endpoint.Uri, content, SignedHeaders(args));
                break;
            case EndpointSecurityType.ApiTimeStamp:
                throw new ArgumentOutOfRangeException();
            default:
                throw new ArgumentOutOfRangeException();
        }

        return await HandleResponse<T>(response, endpoint.ToString(), cacheKey, ContentType.Type);
    }

    /// <summary>
    /// This is used to process a PATCH request
    /// </summary>
    /// <param name="endpoint">The endpoint to process</param>
    /// <param name="receiveWindow">The request window</param>
    /// <param name="content">The posted content</param>
    /// <param name="args">Any other opitonal arguments</param>
    /// <returns>The desired output</returns>
    public async Task<T> ProcessPatchRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
    {
        // PATCH skips the cache lookup, like PUT.
        var cacheKey = $"{typeof(T).Name}-{endpoint.Uri.AbsoluteUri}";

        HttpResponseMessage response;

        switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.None:
                // PatchRequest takes the header dictionary before the content. Null here means no
                // extra values are sent.
                response = await RequestClient.PatchRequest(endpoint.Uri, null, content);
                break;
            case EndpointSecurityType.Api:
                response = await RequestClient.PatchRequest(endpoint.Uri, new Dictionary<string, string> { { ApiKeyName, _apiKey }, { "symbol", args[0].ToString() }, { "amount", args[1].ToString() }, { "category", "PoSAndUnion" } }, content);
                break;
            case EndpointSecurityType.SignRequest:
                response = await RequestClient.PatchRequest(endpoint.Uri, SignedHeaders(args), content);
                break;
            case EndpointSecurityType.ApiTimeStamp:
                throw new ArgumentOutOfRangeException();
            default:
                throw new ArgumentOutOfRangeException();
        }

        return await HandleResponse<T>(response, endpoint.ToString(), cacheKey, ContentType.Type);
    }

    /// <summary>
    /// Must be assigned before any Process call. Every request goes through this client.
    /// </summary>
    public RequestClient RequestClient
    {
        get => _requestClient;
        set => _requestClient = value;
    }

    /// <summary>
    /// The headers of a signed request (an endpoint of security type SignRequest): the API key,
    /// and the timestamp and signature that the client computed for the request, in args[0] and
    /// args[1].
    /// </summary>
    private Dictionary<string, string> SignedHeaders(object[] args)
    {
        return new Dictionary<string, string> { { "KEY", _apiKey }, { "Timestamp", args[0].ToString() }, { "SIGN", args[1].ToString() } };
    }

    /// <summary>
    /// Used to look for the associated object in the cache memory
    /// </summary>
    /// <param name="key">The key to search with</param>
    /// <param name="data">The data found</param>
    /// <returns>true if found, false otherwise</returns>
    private bool TryGetFromCache<T>(string key, out T data) where T : class
    {
        data = default;

        // The found flag comes only from Contains. A stored entry whose value is null still counts
        // as a hit.
        bool found = _apiCache.Contains(key);
        T val = !found ? default : _apiCache.Get<T>(key);

        data = val;
        return found;
    }

    /// <summary>
    /// Used to handle the internal response processing
    /// </summary>
    /// <param name="response">The httpresponse to be processed</param>
    /// <param name="requestData">The request model</param>
    /// <param name="cacheKey">The cache key to be used</param>
    /// <param name="responseType">The expected response type </param>
    /// <returns>The extracted data</returns>
    private async Task<T> HandleResponse<T>(HttpResponseMessage response, string requestData, string cacheKey, string responseType = ContentType.Json) where T : class
    {
        GateIoError r = null;
        // Every response is logged with its status code before it is handled, whether it succeeded
        // or failed.
        Console.WriteLine($"{requestData} : {response.StatusCode}");
        // A success body is decoded as T only for the JSON response type. Any other type falls
        // through to the error handling below, even on success.
        if (response.IsSuccessStatusCode && responseType == ContentType.Json)
        {
            return await ExtractJsonResponse<T>(response, requestData, cacheKey);
        }
        if (responseType == ContentType.Json)
        {
            try
            {
                var result = await response.Content.ReadAsStringAsync();

                // A failed JSON reply is first read as a GateIoError so its message and code can
                // be carried into the thrown exception.
                r = JsonConvert.DeserializeObject<GateIoError>(result);

                // Unauthorized and BadRequest keep the HTTP reason phrase and the exchange's
                // message. They are thrown as QuasaniaException, so the catch below passes them
                // through unchanged.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                    throw new QuasaniaException(response.ReasonPhrase, new QuasaniaError { Message = r.Message });
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    throw new QuasaniaException(response.ReasonPhrase, new QuasaniaError { Message = r.Message });
                // A ban is recognised either by this message text or by a code of 403 in the body.
                // In both cases the plain Exception is rewrapped below as "Communication Error".
                if (r.Message == "IP Forbidden")
                    throw new Exception("Temporarily block by crypto exchange: Access banned");

                if (r.Code == 403)
                    throw new Exception("Temporarily block by crypto exchange: Access banned");

                // A body without a "code" field is treated as a plain error message. It also ends
                // up wrapped as "Communication Error".
                if (!result.Contains("\"code\"") && r.Code != 403)
                    throw new Exception(r.Message);
            }
            catch (QuasaniaException) { throw; }
            catch (Exception e)
            {
                // Any other failure, including a body that cannot be parsed, is reported with its
                // own message under "Communication Error".
                throw new QuasaniaException("Communication Error", new QuasaniaError { Message = e.Message });
            }

            if (r == null)
                r = new GateIoError();
            // This is reached when the body has a code and no earlier check threw. The exchange's
            // code and message are passed on together with the request text.
            r.RequestMessage = requestData;
            throw new QuasaniaException(response.ReasonPhrase, new QuasaniaError { Message = r?.Message, Code = r?.Code.ToString(), RequestMessage = requestData });
        }

        // Non-JSON response types always end here without the body being read.
        throw new QuasaniaException("Communication Error", new QuasaniaError());
    }

    private GateIoException CreateException(HttpStatusCode code, GateIoError baseResponse, string requestData)
    {
        return new GateIoException(requestData, new GateIoError() { });
    }

    /// <summary>
    /// Used to extract the object from the http response message
    /// </summary>
    /// <param name="response">The http response message</param>
    /// <param name="requestData">The request model</param>
    /// <param name="cacheKey">The cache key to be used</param>
    /// <returns>The extracted object</returns>
    private async Task<T> ExtractJsonResponse<T>(HttpResponseMessage response, string requestData, string cacheKey) where T : class
    {
        var result = await response.Content.ReadAsStringAsync();
        Console.WriteLine($"HANDLEJSONHTTP : {result}");
        T returnObject;
        try
        {
            // Decoding errors become GateIoException carrying the request text, so the caller can
            // see which call failed.
            returnObject = JsonConvert.DeserializeObject<T>(result);
        }
        catch (Exception e)
        {
            throw new GateIoException($"JSON EXTRACTION ERROR : {requestData} : {e.Message}", new GateIoError() { RequestMessage = requestData, Message = e.Message });
        }

        // A body of the JSON literal null decodes to null. It is rejected here so it is never
        // cached or returned.
        if (returnObject is null)
            throw new Exception("Unable to extract Json Response");

        // if caching is enabled for the datasource and the caching time
        if (_cacheEnabled)
        {
            // Any older entry is removed first, so the newest result replaces it with a fresh
            // expiry.
            if (_apiCache.Contains(cacheKey))
                _apiCache.Remove(cacheKey);

            _apiCache.Add(returnObject, cacheKey, _cacheTime);
        }

        return returnObject;
    }
}
