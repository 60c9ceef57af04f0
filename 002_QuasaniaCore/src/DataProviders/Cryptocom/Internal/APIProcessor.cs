/*
 * Routes exchange calls over HTTP and turns the replies into typed objects, with an optional
 * shared cache in front. SendPublicRequest builds a query from the request and goes through
 * ProcessGetRequest, while SendPrivateRequest signs the request body through the Signature
 * delegate and goes through ProcessPostRequest. Each Process*Request method that sends checks the
 * cache, picks a signed or unsigned RequestClient call by security type, and hands the reply to
 * ProcessResponse. ProcessResponse either deserializes and caches the reply or throws
 * QuasaniaException. The RequestClient property must be assigned before any request is sent, and
 * all calls share the cache manager, cache time and credentials.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Cryptocom.Models.Response.Base;
using Quasania.Core.DataProviders.Cryptocom.Models.Response.Error;

namespace Quasania.Core.DataProviders.Cryptocom.Internal
{
    /// <summary>
    /// Sends exchange requests through RequestClient, signing them only for Trade endpoints. It
    /// turns JSON replies into T, optionally caching them, and raises QuasaniaException carrying the
    /// exchange error code and message.
    /// </summary>
    internal class APIProcessor : IAPIProcessor
    {

        #region Constructors

        /// <summary>
        /// The cache is switched on only when a manager is given. Every later cache call sits
        /// behind _useCache, so none touches a null manager. The cache time stays zero until
        /// SetCacheTime is called.
        /// </summary>
        public APIProcessor(string apiKey,
                            string secretKey,
                            IAPICacheManager cacheManager)
        {
            _key = apiKey;
            _secret = secretKey;

            if (cacheManager != null)
            {
                _cacheManager = cacheManager;
                _useCache = true;
            }
        }

        #endregion

        #region Public Method

        /// <inheritdoc />
        public void SetCacheTime(TimeSpan cacheTime)
        {
            // Applies to entries that ProcessSuccessResponse and GetData add afterwards, and is
            // the value PublicCacheTime reports.
            _cacheTime = cacheTime;
        }

        #region ProcessGetRequest

        /// <inheritdoc />
        public async Task<T> ProcessGetRequest<T>(EndpointData data,
                                                  int timeout = 5000,
                                                  string format = "json",
                                                  object[] paramsForSignature = null)
            where T : class
        {
            // The key is the result type's name, an underscore and the full address with its
            // query, so the same address read as two different types gets two entries. A hit is
            // returned only when both the processor and the endpoint allow caching.
            var cacheKey = typeof(T).Name + "_" + data.Uri.AbsoluteUri;
            if (_useCache && data.UseCache && CacheContains<T>(cacheKey, out var cacheResult))
                return cacheResult;

            HttpResponseMessage response;
            // None and Private go out unsigned, and only Trade passes key, secret, query and
            // timeout to the signed call. Uri.Query keeps its leading question mark, or is empty
            // for an address without one. Any other value throws ArgumentOutOfRangeException
            // before a request is made.
            switch (data.SecurityType)
            {
                case EndpointSecurityType.None:
                case EndpointSecurityType.Private:
                    response = await _requestClient.GetRequest(data.Uri);
                    break;
                case EndpointSecurityType.Trade:
                    response = await _requestClient.SignedGetRequest(data.Uri,
                                                                     _key,
                                                                     _secret,
                                                                     data.Uri.Query,
                                                                     timeout);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // data.ToString() becomes the request text in error reports, and the same cacheKey is
            // used to store the reply.
            var result = await ProcessResponse<T>(response,
                                                  data.ToString(),
                                                  cacheKey);

            return result;
        }

        #endregion ProcessGetRequest

        #region ProcessResponse

        private async Task<T> ProcessResponse<T>(HttpResponseMessage response,
                                                 string requestMessage,
                                                 string cacheKey,
                                                 string format = "json")
            where T : class
        {
            // A success status yields the deserialized object, and every other status falls
            // through to the error path below.
            if (response.IsSuccessStatusCode && format == "json")
            {
                var result = await ProcessSuccessResponse<T>(response,
                                                             requestMessage,
                                                             cacheKey);
                return result;
            }

            if (format == "json")
            {
                CryptocomError error;
                try
                {
                    // The error body is read as CryptocomError. A body that cannot be parsed
                    // becomes a QuasaniaException carrying only the parser's message.
                    var content = await response.Content.ReadAsStringAsync();
                    error = JsonConvert.DeserializeObject<CryptocomError>(content);
                }
                catch (Exception exception)
                {
                    throw new QuasaniaException("Can't deserialize response", new QuasaniaError
                    {
                        Message = exception.Message
                    });
                }
                // An empty body deserializes to null, so a default CryptocomError stands in to
                // keep the throw below from failing on a null reference.
                if (error == null)
                {
                     error = new CryptocomError();
                }
                // The HTTP reason phrase becomes the exception message. The exchange's own code
                // and message, plus the request text, travel in the QuasaniaError.
                throw new QuasaniaException(response.ReasonPhrase, new QuasaniaError
                {
                    Message = error.Message,
                    Code = error.Code.ToString(),
                    RequestMessage = requestMessage
                });
            }
            throw new QuasaniaException("Unknown format", new QuasaniaError());
        }

        #endregion ProcessResponse

        #region ProcessPostRequest

        /// <inheritdoc />
        public async Task<T> ProcessPostRequest<T>(EndpointData data,
                                                   int timeout = 5000,
                                                   HttpContent requestContentData = null,
                                                   object[] paramsForSignature = null)
            where T : class
        {
            // Uses the same key and cache rule as ProcessGetRequest, so a cached answer is
            // returned without sending the body.
            var cacheKey = typeof(T).Name + "_" + data.Uri.AbsoluteUri;
            if (_useCache && data.UseCache && CacheContains<T>(cacheKey, out var cacheResult))
                return cacheResult;

            HttpResponseMessage response;
            switch (data.SecurityType)
            {
                case EndpointSecurityType.None:
                case EndpointSecurityType.Private:
                    // Only the unsigned path sends requestContentData, while the signed call
                    // receives just the query.
                    response = await _requestClient.PostRequest(data.Uri, requestContentData);
                    break;
                case EndpointSecurityType.Trade:
                    response = await _requestClient.SignedPostRequest(data.Uri,
                                                                      _key,
                                                                      _secret,
                                                                      data.Uri.Query,
                                                                      timeout);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var result = await ProcessResponse<T>(response,
                                                  data.ToString(),
                                                  cacheKey);

            return result;
        }

        #endregion ProcessPostRequest

        #region ProcessDeleteRequest

        /// <inheritdoc />
        public async Task<T> ProcessDeleteRequest<T>(EndpointData data,
                                                     int timeout = 5000,
                                                     object[] paramsForSignature = null)
            where T : class
        {
            // Uses the same cache rule as the other methods, so on a hit no delete is sent.
            var cacheKey = typeof(T).Name + "_" + data.Uri.AbsoluteUri;
            if (_useCache && data.UseCache && CacheContains<T>(cacheKey, out var cacheResult))
                return cacheResult;

            HttpResponseMessage response;

            switch (data.SecurityType)
            {
                case EndpointSecurityType.None:
                case EndpointSecurityType.Private:
                    response = await _requestClient.DeleteRequest(data.Uri);
                    break;
                case EndpointSecurityType.Trade:
                    response = await _requestClient.SignedDeleteRequest(data.Uri,
                                                                        _key,
                                                                        _secret,
                                                                        data.Uri.Query,
                                                                        timeout);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var result = await ProcessResponse<T>(response,
                                                  data.ToString(),
                                                  cacheKey);

            return result;
        }

        #endregion ProcessDeleteRequest

        #region ProcessPutRequest

        /// <inheritdoc />
        public async Task<T> ProcessPutRequest<T>(EndpointData data,
                                                  HttpContent requestContentData = null,
                                                  int timeout = 5000,
                                                  object[] paramsForSignature = null)
            where T : class
        {
            var cacheKey = typeof(T).Name + "_" + data.Uri.AbsoluteUri;
            if (_useCache && data.UseCache && CacheContains<T>(cacheKey, out var cacheResult))
                return cacheResult;

            HttpResponseMessage response;

            switch (data.SecurityType)
            {
                case EndpointSecurityType.None:
                case EndpointSecurityType.Private:
                    // As with POST, the body travels only on the unsigned path.
                    response = await _requestClient.PutRequest(data.Uri, requestContentData);
                    break;
                case EndpointSecurityType.Trade:
                    // Signed put calls go through the signed put request with the same key,
                    // secret, query and timeout as ProcessPostRequest.
                    response = await _requestClient.SignedPutRequest(data.Uri,
                                                                      _key,
                                                                      _secret,
                                                                      data.Uri.Query,
                                                                      timeout);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var result = await ProcessResponse<T>(response,
                                                  data.ToString(),
                                                  cacheKey);

            return result;
        }

        #endregion ProcessPutRequest

        #region ProcessPatchRequest

        /// <inheritdoc />
        public async Task<T> ProcessPatchRequest<T>(EndpointData data,
                                                    int timeout = 5000,
                                                    HttpContent requestContentData = null,
                                                    object[] paramsForSignature = null)
            where T : class
        {
            throw new NotImplementedException("Not supported");
        }

        #endregion ProcessPatchRequest

        #region ProcessSuccessResponse

        private async Task<T> ProcessSuccessResponse<T>(HttpResponseMessage response,
                                                string    requestMessage,
                                                string    cacheKey)
            where T : class
        {
            // The whole body is read as a string before parsing, so a parse failure can still
            // report the request text.
            var msg = await response.Content.ReadAsStringAsync();
            T result;

            try
            {
                result = JsonConvert.DeserializeObject<T>(msg);
            }
            catch (Exception ex)
            {
                // The exception message joins the request text and the parser's message.
                throw new QuasaniaException("Can't deserialize response for " + requestMessage + ". Response = " + ex.Message, new QuasaniaError
                {
                    RequestMessage = requestMessage,
                    Message = ex.Message
                });
            }

            // A body of JSON null parses without error but gives null, which is rejected with a
            // plain Exception rather than QuasaniaException.
            if (result == null)
                throw new Exception("Result is null");

            // Storing does not look at the endpoint's UseCache flag, so with a cache manager
            // present every successful reply is kept for _cacheTime. An existing entry is removed
            // first so the new reply replaces it.
            if (_useCache)
            {
                if (_cacheManager.Contains(cacheKey))
                    _cacheManager.Remove(cacheKey);
                _cacheManager.Add(result, cacheKey, _cacheTime);
            }

            return result;
        }

        #endregion

        #endregion Public Method

        #region Exchange requests

        /// <summary>
        /// The answer of load kept under key for the cache time, as the exchange's envelope.
        /// </summary>
        public async Task<GetResponse<T>> GetData<T>(string key, Func<Task<T>> load)
        {
            // load runs only on a miss. Its value is wrapped in a GetResponse envelope, and that
            // envelope is what is cached and returned.
            if (_useCache && CacheContains<GetResponse<T>>(key, out var cached))
                return cached;

            var data = new GetResponse<T> { Result = await load() };
            if (_useCache)
                _cacheManager.Add(data, key, _cacheTime);
            return data;
        }

        /// <summary>
        /// GET of a public endpoint with the request's JSON names as the query. With an expiration
        /// time the answer is kept and reused for that long (one entry per address and time).
        /// </summary>
        public async Task<T> SendPublicRequest<T>(EndpointData endpoint, IRequest request, TimeSpan? expirationTime = null)
            where T : class
        {
            // Example: a request serializing to name "abc", depth 10 and a null field gives
            // "name=abc&depth=10", appended after a question mark. An empty query leaves the
            // address unchanged.
            var query = QueryString(request);
            var uri = new Uri(string.IsNullOrEmpty(query) ? endpoint.Uri.AbsoluteUri : $"{endpoint.Uri.AbsoluteUri}?{query}");
            // The expiration time is part of the key, so a 30-second request (text 00:00:30) and a
            // 60-second one for the same address are separate entries. Without an expiration time
            // nothing is read or written here.
            var cacheKey = $"{typeof(T).Name}_{uri.AbsoluteUri}_{expirationTime}";
            if (_useCache && expirationTime != null && CacheContains<T>(cacheKey, out var cached))
                return cached;

            // With a cache manager, ProcessGetRequest also stores the reply under its own
            // type-and-address key for _cacheTime. The add below keeps a second copy under the
            // expiration key.
            var result = await ProcessGetRequest<T>(new EndpointData(uri, endpoint.SecurityType));
            if (_useCache && expirationTime != null)
                _cacheManager.Add(result, cacheKey, expirationTime.Value);

            return result;
        }

        /// <summary>
        /// POST of a private endpoint: the request gets the endpoint's method name (when it has
        /// none), the key, a nonce and its signature. An endpoint with a tag keeps the answer's
        /// result in PrivateCache under the tag.
        /// </summary>
        public async Task<T> SendPrivateRequest<T>(EndpointData endpoint, IRequest request)
            where T : class
        {
            // The request is used through dynamic binding, so its runtime type must have Method,
            // ApiKey, Nonce, Signature, Params and Id members, with Id convertible to int. A
            // missing member fails at run time.
            dynamic signed = request;
            // Method and Nonce are set before the signature is computed because both are inputs to
            // it. A method already on the request wins over the endpoint's name.
            signed.Method = (string)signed.Method ?? endpoint.MethodName;
            signed.ApiKey = _key;
            // Nonce is the current time in Unix milliseconds.
            signed.Nonce = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // Null Params are signed as an empty object. With no Signature delegate assigned, the
            // signature is left null.
            signed.Signature = Signature?.Invoke((object)signed.Params ?? new object(), ((int)signed.Id).ToString(), (string)signed.Method, ((long)signed.Nonce).ToString());

            // Serialized after signing so that the body carries the key, nonce and signature.
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, Constants.JsonMedia);
            // Signing here is in the body and is separate from the signed call that
            // ProcessPostRequest picks for Trade endpoints.
            var result = await ProcessPostRequest<T>(new EndpointData(endpoint.Uri, endpoint.SecurityType), 5000, content);

            // Reflection looks for a Result property on T, and when T has none or its value is
            // null, the whole response is stored. A later request with the same tag overwrites the
            // entry.
            if (!string.IsNullOrEmpty(endpoint.Tag))
                PrivateCache[endpoint.Tag] = typeof(T).GetProperty("Result")?.GetValue(result) ?? result;

            return result;
        }

        /// <summary>
        /// Signs a private request: params, id, method and nonce give the signature.
        /// </summary>
        public Func<object, string, string, string, string> Signature { get; set; }

        /// <summary>
        /// Results of private requests, by their endpoint's tag.
        /// </summary>
        public ConcurrentDictionary<string, object> PrivateCache { get; } = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// The cache time in seconds; null when none is set.
        /// </summary>
        public double? PublicCacheTime => _cacheTime > TimeSpan.Zero ? _cacheTime.TotalSeconds : null;

        private static string QueryString(IRequest request)
        {
            if (request == null)
                return string.Empty;

            // Null properties are dropped before joining. Each value is URL-encoded, while names
            // are used exactly as the JSON serializer writes them.
            var json = JObject.FromObject(request, JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
            return string.Join("&", json.Properties().Select(p => $"{p.Name}={WebUtility.UrlEncode(p.Value.ToString())}"));
        }

        #endregion

        #region Private Method

        #region CacheContains
        /// <summary>
        /// Reads the manager directly, so callers check _useCache first. On a miss the result is
        /// null; on a hit it is whatever Get returns for the key.
        /// </summary>
        private bool CacheContains<Т>(string key, out Т result)
            where Т : class
        {
            result = default(Т);
            var containsInCache = _cacheManager.Contains(key);
            if (!containsInCache)
                return containsInCache;

            result = _cacheManager.Get<Т>(key);
            return containsInCache;
        }
        #endregion CacheContains

        #endregion Private Method

        #region Fields

        /// <summary>
        /// Sent as ApiKey in private request bodies and passed to every signed Trade call.
        /// </summary>
        readonly string _key;

        /// <summary>
        /// Used only by the signed Trade calls, since private request bodies are signed through the
        /// Signature delegate instead.
        /// </summary>
        readonly string _secret;

        private IAPICacheManager _cacheManager;

        private bool _useCache;

        /// <summary>
        /// Zero until SetCacheTime is called, in which case PublicCacheTime reports null. With 90
        /// seconds set, PublicCacheTime gives 90.
        /// </summary>
        private TimeSpan _cacheTime;

        RequestClient _requestClient;

        #endregion Fields

        #region RequestClient

        /// <summary>
        /// Must be assigned before any Process*Request call that sends, because each of those calls
        /// the client directly and would otherwise fail on a null reference.
        /// </summary>
        public RequestClient RequestClient
        {
            get
            {
                return _requestClient;
            }

            set
            {
                _requestClient = value;
            }
        }

        #endregion

    }
}
