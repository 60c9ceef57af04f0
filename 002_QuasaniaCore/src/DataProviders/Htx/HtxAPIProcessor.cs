/*
 * Sends REST calls for one exchange's endpoints through a shared RequestClient and turns the HTTP
 * answers into typed objects or HtxException errors. Each Process*Request method first checks the
 * optional cache under a key made from the result type and the endpoint URI. On a miss it picks
 * how to authenticate from the endpoint's security type. It then hands the response to
 * HandleResponse, which either throws on error or passes the body to HandleJsonResponse for
 * parsing and caching. CreateUriForRequest and ComputeHash build the HMAC-SHA256 query signature
 * for ApiKey and Parameters endpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Collections.Specialized;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Htx.Models.Response.Error;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.Htx;

/// <summary>
/// Routes Get/Post/Put/Delete calls through RequestClient, which must be set before any request;
/// signs ApiKey and Parameters endpoints with an HMAC query signature, and caches parsed answers when a cache
/// manager was supplied.
/// </summary>
public class HtxAPIProcessor : IAPIProcessor
{
    private readonly string _apiKey;
    private readonly string _secretKey;
    private readonly string _passPhrase;
    /// <summary>
    /// Set only when the constructor receives a cache manager; _useCache guards every use, so a
    /// null cache is never touched.
    /// </summary>
    private IAPICacheManager _cache;
    private bool _useCache;
    /// <summary>
    /// Stays TimeSpan.Zero until SetCacheTime is called, and every entry stored before that gets
    /// this zero timeout.
    /// </summary>
    private TimeSpan _cacheTimeout;
    private RequestClient _requestorClient;

    /// <summary>
    /// With a null apiCache, _useCache stays false, so requests neither read from nor write to a
    /// cache.
    /// </summary>
    public HtxAPIProcessor(string apiKey, string secretKey, IAPICacheManager apiCache)
    {
        _apiKey = apiKey;
        _secretKey = secretKey;
       
        if (apiCache != null)
        {
            _cache = apiCache;
            _useCache = true;
        }
    }

    public void SetCacheTime(TimeSpan time)
    {
        _cacheTimeout = time;
    }

    public RequestClient RequestClient
    {
        get => _requestorClient;
        set => _requestorClient = value;
    }

    /// <summary>
    /// Logs the request text and status to the console, then routes the response. When the call
    /// succeeded and the response type is JSON, the body goes to HandleJsonResponse. A non-JSON
    /// response type ends in an HtxException carrying an empty HtxError. A failed JSON response has
    /// its body parsed into HtxError and shown in a message box before being thrown. If the error
    /// body cannot be read or parsed, a generic HtxError is thrown instead.
    /// </summary>
    private async Task<T> HandleResponse<T>(HttpResponseMessage responseMessage, string reqM, string cacheKey, string responseType = "json") where T : class
    {
        Console.WriteLine($"{reqM} --- {responseMessage.StatusCode}");
        if (!responseMessage.IsSuccessStatusCode || responseType != Constants.ResponseTypes.Json)
        {
            HtxError error = null;
            if (responseType == Constants.ResponseTypes.Json)
            {
                try
                {
                    string responseContent = await responseMessage.Content.ReadAsStringAsync();
                    error = JsonConvert.DeserializeObject<HtxError>(responseContent);
                    MessageBoxWindow.Show(error.Message, "");
                }
                catch (Exception)
                {
                    error = new HtxError
                    {
                        RequestMessage = reqM,
                        Message = "HTX Error: Failed to Read and Parse Response from Request"
                    };
                    // The exception text is the numeric status plus reason phrase, for example
                    // "429 Too Many Requests".
                    throw CreateHtxException(responseMessage.StatusCode, error, responseMessage.ReasonPhrase);
                }

                if (error == null)
                {
                    error = new HtxError();
                }

                error.RequestMessage = reqM;

                throw CreateHtxException(responseMessage.StatusCode, error, responseMessage.ReasonPhrase);
            }

            error = new HtxError();
            throw CreateHtxException(responseMessage.StatusCode, error, responseMessage.ReasonPhrase);
        }

        return await HandleJsonResponse<T>(responseMessage, reqM, cacheKey);
    }

    /// <summary>
    /// Conversion failures become HtxException with the serializer message. A body that
    /// deserializes to null, such as an empty string, raises a plain Exception instead.
    /// </summary>
    private async Task<T> HandleJsonResponse<T>(HttpResponseMessage responseMessage, string reqM, string cacheKey) where T : class
    {
        string responseContent = await responseMessage.Content.ReadAsStringAsync();
        T responseObject;
        try
        {
            responseObject = JsonConvert.DeserializeObject<T>(responseContent);
        }
        catch (Exception e)
        {
            throw new HtxException($"Convert Error: {reqM} - {e.Message}", new HtxError() { RequestMessage = reqM, Message = e.Message });
        }
        if (responseObject == null)
        {
            throw new Exception("Error Failed to Deserialize Response");
        }
        // Storing depends only on _useCache, not on endpoint.UseCache, so even endpoints that skip
        // cache lookups refresh the entry for their key.
        if (_useCache)
        {
            // An existing entry is removed before adding, so the new object and timeout replace
            // the old one rather than clashing with it.
            if (_cache.Contains(cacheKey))
            {
                _cache.Remove(cacheKey);
            }
            _cache.Add(responseObject, cacheKey, _cacheTimeout);
        }
        return responseObject;
    }

    private HtxException CreateHtxException(HttpStatusCode statusCode, HtxError error, string reasonPhrase)
    {
        return new HtxException($"{(int)statusCode} {reasonPhrase}", error);
    }

    public async Task<T> ProcessDeleteRequest<T>(EndpointData endpoint, int receiveWindow = 5000, object[] args = null) where T : class
    {
        string cacheKey = $"{typeof(T).Name}-{endpoint.Uri.AbsoluteUri}";
        if (_useCache && endpoint.UseCache && TryGetFromCache(cacheKey, out T responseObject))
        {
            return responseObject;
        }

        HttpResponseMessage responseMessage;

        switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.None:
                responseMessage = await RequestClient.DeleteRequest(endpoint.Uri);
                break;
            case EndpointSecurityType.Signed:
                // Signed endpoints pass the raw query to RequestClient, which adds the keys and
                // receive window itself.
                responseMessage = await RequestClient.SignedDeleteRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow);
                break;
            case EndpointSecurityType.ApiKey:
            case EndpointSecurityType.Parameters:
                // ApiKey and Parameters endpoints share one scheme: a rebuilt, signed query
                // string. The HTTP method goes into the signed text, so it must match the verb
                // actually sent.
                var uri = CreateUriForRequest(endpoint, HttpMethod.Delete);
                responseMessage = await RequestClient.DeleteRequest(uri);
                break;
            default:
                // Any security type without a case here fails before a request is sent.
                throw new ArgumentOutOfRangeException();
        }
        return await HandleResponse<T>(responseMessage, endpoint.ToString(), cacheKey);
    }

    public async Task<T> ProcessPostRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
    {
        string cacheKey = $"{typeof(T).Name}-{endpoint.Uri.AbsoluteUri}";
        if (_useCache && endpoint.UseCache && TryGetFromCache(cacheKey, out T responseObject))
        {
            return responseObject;
        }

        HttpResponseMessage httpResponseMessage;

        switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.None:
                httpResponseMessage = await RequestClient.PostRequest(endpoint.Uri, content);
                break;
            case EndpointSecurityType.Signed:
                httpResponseMessage = await RequestClient.SignedPostRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow);
                break;
            case EndpointSecurityType.ApiKey:
            case EndpointSecurityType.Parameters:
                var uri = CreateUriForRequest(endpoint, HttpMethod.Post);
                httpResponseMessage = await RequestClient.PostRequest(uri, content);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return await HandleResponse<T>(httpResponseMessage, endpoint.ToString(), cacheKey);
    }

    /// <summary>
    /// The responseType defaults to "json". It is passed on to HandleResponse, which accepts only
    /// the JSON type.
    /// </summary>
    public async Task<T> ProcessGetRequest<T>(EndpointData endpoint, int receiveWindow = 5000, string responseType = "json", object[] args = null) where T : class
    {
        HttpResponseMessage httpResponseMessage;
        string cacheKey = $"{typeof(T).Name}-{endpoint.Uri.AbsoluteUri}";
        if (_useCache && endpoint.UseCache && TryGetFromCache(cacheKey, out T responseObject))
        {
            return responseObject;
        }

        switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.None:
                httpResponseMessage = await RequestClient.GetRequest(endpoint.Uri);
                break;
            case EndpointSecurityType.Signed:
                httpResponseMessage = await RequestClient.SignedGetRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow);
                break;
            case EndpointSecurityType.ApiKey:
            case EndpointSecurityType.Parameters:
                var uri = CreateUriForRequest(endpoint, HttpMethod.Get);
                httpResponseMessage = await RequestClient.GetRequest(uri);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return await HandleResponse<T>(httpResponseMessage, endpoint.ToString(), cacheKey);
    }

    public async Task<T> ProcessPutRequest<T>(EndpointData endpoint, HttpContent content = null, int receiveWindow = 5000, object[] args = null) where T : class
    {
        string cacheKey = $"{typeof(T).Name}-{endpoint.Uri.AbsoluteUri}";

        if (_useCache && endpoint.UseCache && TryGetFromCache(cacheKey, out T responseObject))
        {
            return responseObject;
        }

        HttpResponseMessage httpResponseMessage;
             switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.None:
                httpResponseMessage = await RequestClient.PutRequest(endpoint.Uri, content);
                break;
            case EndpointSecurityType.Signed:
                httpResponseMessage = await RequestClient.SignedPutRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow);
                break;
            case EndpointSecurityType.ApiKey:
            case EndpointSecurityType.Parameters:
                var uri = CreateUriForRequest(endpoint, HttpMethod.Put);
                httpResponseMessage = await RequestClient.PutRequest(uri, content);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return await HandleResponse<T>(httpResponseMessage, endpoint.ToString(), cacheKey);
    }

    /// <summary>
    /// Returns true whenever the key is present. The out value is then whatever the cache's
    /// Get&lt;T&gt; yields, and default(T), which is null, on a miss.
    /// </summary>
    private bool TryGetFromCache<T>(string cacheKey, out T response) where T : class
    {
        response = null;
        bool contains = _cache.Contains(cacheKey);
        T data = (contains) ? _cache.Get<T>(cacheKey) : default(T);

        response = data;

        return contains;
    }

    /// <summary>
    /// Returns a faulted task rather than throwing, so callers see the NotSupportedException only
    /// when they await.
    /// </summary>
    public Task<T> ProcessPatchRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
    {
        return Task.FromException<T>(new NotSupportedException("PATCH requests are not supported."));
    }

    /// <summary>
    /// Builds the signed URI by parsing the endpoint's existing query and adding the access key,
    /// signature version, method and a UTC timestamp. It sorts all keys ordinally and URL-escapes
    /// each value. The signed text is the upper-case method, lower-case host, absolute path and
    /// sorted query, joined by newlines. The escaped Base64 HMAC is appended as the last parameter.
    /// </summary>
    private Uri CreateUriForRequest(EndpointData endpoint, HttpMethod method)
    {

        NameValueCollection query = HttpUtility.ParseQueryString(endpoint.Uri.Query);
        query[HtxApiConstants.AccessKeyId] = _apiKey;
        query[HtxApiConstants.SignatureVersion] = HtxApiConstants.SignatureVersionNumber; //SignatureVersion
        query[HtxApiConstants.SignatureMethod] = HtxApiConstants.SignatureMethodHmac; //SignatureMethod
        // The timestamp is taken per call, so every signed URI differs even for the same endpoint.
        query[HtxApiConstants.TimeStamp] = DateTime.UtcNow.ToString(HtxApiConstants.TimeStampFormat); //Timestamp

        // Ordinal order sorts upper-case letters before lower-case, so "AccessKeyId" precedes
        // "symbol" and "Timestamp" precedes "account-id". Keys themselves are not escaped, only
        // values.
        List<string> keys = query.AllKeys.OrderBy(x => x, StringComparer.Ordinal).Select(kvp => $"{kvp}={Uri.EscapeDataString(query[kvp])}").ToList();

        var queryString = string.Join("&", keys);

        //Generate Signature data.
        StringBuilder sigText = new StringBuilder();
        sigText.Append($"{method.Method.ToUpper()}\n");
        sigText.Append($"{endpoint.Uri.Host.ToLower()}").Append("\n");
        sigText.Append($"{endpoint.Uri.AbsolutePath}").Append("\n");
        sigText.Append(queryString);
        string sigData = sigText.ToString();
        // The signature is computed over the sorted query without itself, then escaped because
        // Base64 can contain '+', '/' and '='.
        var escapedSignature = Uri.EscapeDataString(ComputeHash(_secretKey, sigData));

        var stringBuilder = new StringBuilder(queryString);
        stringBuilder.Append($"&{HtxApiConstants.Signature}=").Append(escapedSignature);

        // GetLeftPart(UriPartial.Path) drops the original query and fragment, so the rebuilt
        // string fully replaces them.
        return new Uri($"{endpoint.Uri.GetLeftPart(UriPartial.Path)}?{stringBuilder}");
    }

    /// <summary>
    /// Both key and message are UTF-8 encoded. The 32-byte SHA-256 MAC always encodes to a
    /// 44-character Base64 string ending in '='.
    /// </summary>
    private string ComputeHash(string key, string message)
    {
        byte[] binaryData = Encoding.UTF8.GetBytes(message);
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
        {
            byte[] byteString = hmac.ComputeHash(binaryData);
            return Convert.ToBase64String(byteString);
        }
    }
}
