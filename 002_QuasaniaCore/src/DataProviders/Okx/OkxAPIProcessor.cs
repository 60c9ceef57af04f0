/*
 * Sends REST calls to the OKX exchange through a RequestClient and turns the JSON replies into
 * typed results, with an optional read-through cache. Each Process*Request method builds a cache
 * key from the result type and the full URI. It returns a cached value when both the processor and
 * the endpoint allow it; otherwise it chooses how to send the request from the endpoint's security
 * type. Private and ApiKey endpoints get four OK-ACCESS headers from GenerateSignArguments, which
 * signs the timestamp, method, path with query and body using HMAC-SHA256. Each sent reply goes
 * through ProcessResponse, which deserializes success bodies via ReadAsync (also storing them in
 * the cache) and turns failures into exceptions. The RequestClient property must be assigned
 * before any request is made, because the constructor leaves it unset.
 */
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Okx.Models.Response.Error;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Quasania.Core.DataProviders.Okx
{
    /// <summary>
    /// Базовый класс OKX клиента
    /// </summary>
    public class OkxAPIProcessor : IAPIProcessor
    {
        /// <summary>
        /// A null apiCache turns caching off for the object's whole life: _useCache stays false, so
        /// no cache lookups or writes happen and _apiCache is never touched. Passing a cache
        /// manager turns both on.
        /// </summary>
        public OkxAPIProcessor(string apiKey, string secretKey, string passphrase, IAPICacheManager apiCache)
        {
            _apiKey = apiKey;
            _secretKey = secretKey;
            _passphrase = passphrase;
            if (apiCache != null)
            {
                _apiCache = apiCache;
                _useCache = true;
            }
        }

        /// <summary>
        /// Установить время кэша
        /// </summary>
        public void SetCacheTime(TimeSpan time)
        {
            // Only entries stored after this call get the new lifetime, because the value is read
            // only in ReadAsync when a result is added. Until this is called it is the default
            // TimeSpan of zero.
            _cacheTime = time;
        }


        /// <summary>
        /// _apiKey and _passphrase go out as request headers. _secretKey keys the HMAC here and is
        /// also handed to the RequestClient's Signed* methods.
        /// </summary>
        private readonly string _apiKey;
        private readonly string _secretKey;
        private readonly string _passphrase;


        /// <summary>
        /// _apiCache is assigned only when _useCache becomes true, and every use of it in this
        /// class sits behind that flag. _cacheTime is the lifetime passed with each stored result.
        /// </summary>
        private IAPICacheManager _apiCache;
        private bool _useCache;
        private TimeSpan _cacheTime;

        /// <summary>
        /// HttpClient wrapper with convenience methods for working with OKX
        /// </summary>
        private RequestClient _requestClient;


        /// <summary>
        /// HttpClient wrapper with convenience methods for working with OKX
        /// </summary>
        public RequestClient RequestClient { get { return _requestClient; } set { _requestClient = value; } }


        public async Task<T> ProcessDeleteRequest<T>(EndpointData endpoint, int receiveWindow = 5000, object[] args = null) where T : class
        {
            string cacheKey = null;

            try
            {

                // The key joins the result type's short name and the absolute URI, query included,
                // so the same URI read as two different result types gets two separate entries.
                cacheKey = typeof(T).Name + ":" + endpoint.Uri.AbsoluteUri;

                //Check cache first
                if (_useCache && endpoint.UseCache)
                {
                    // A lookup needs both the processor-wide flag and the endpoint's own UseCache;
                    // a hit returns without any HTTP call.
                    if (TryGetCachedResult<T>(cacheKey, out var cachedResult))
                    {
                        return cachedResult;
                    }
                }

                HttpResponseMessage response;

                switch (endpoint.SecurityType)
                {
                    case EndpointSecurityType.None:
                        response = await _requestClient.DeleteRequest(endpoint.Uri).ConfigureAwait(false);
                        break;

                    case EndpointSecurityType.Signed:
                        response = await _requestClient.SignedDeleteRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow).ConfigureAwait(false);
                        break;

                    case EndpointSecurityType.ApiKey:
                    // The endpoints mark the signed calls Private; they are signed the same way.
                    case EndpointSecurityType.Private:


                        // UTC time in ISO 8601 form with milliseconds and a Z suffix. The same
                        // string is signed and sent in OK-ACCESS-TIMESTAMP, so it is taken once
                        // and passed through.
                        var timestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

                        // DELETE sends no content, so the signature covers only the timestamp,
                        // method, and path with query.
                        var body = "";

                        var headers = this.GenerateSignArguments(endpoint.Uri, "DELETE", body, timestamp, endpoint.MarketType);

                        response = await _requestClient.DeleteRequest(endpoint.Uri, headers).ConfigureAwait(false);


                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // The endpoint's text goes to the console log and into error details, and the
                // cache key lets a successful result be stored.
                return await ProcessResponse<T>(response, endpoint.ToString(), cacheKey, "json").ConfigureAwait(false);
            }
            finally
            {
                cacheKey = null;
            }
        }

        public async Task<T> ProcessGetRequest<T>(EndpointData endpoint, int receiveWindow = 5000, string responseType = "json", object[] args = null) where T : class
        {
            string cacheKey = null;

            try
            {

                cacheKey = typeof(T).Name + ":" + endpoint.Uri.AbsoluteUri;

                //Check cache first
                if (_useCache && endpoint.UseCache)
                {
                    if (TryGetCachedResult<T>(cacheKey, out var cachedResult))
                    {
                        return cachedResult;
                    }
                }

                HttpResponseMessage response;

                switch (endpoint.SecurityType)
                {
                    case EndpointSecurityType.None:
                        response = await _requestClient.GetRequest(endpoint.Uri).ConfigureAwait(false);
                        break;

                    case EndpointSecurityType.Signed:
                        response = await _requestClient.SignedGetRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow).ConfigureAwait(false);
                        break;






                    case EndpointSecurityType.ApiKey:
                    // The endpoints mark the signed calls Private; they are signed the same way.
                    case EndpointSecurityType.Private:

                        // As with DELETE, GET parameters travel in the query string, which
                        // GenerateSignArguments includes in the signed text, and the body is
                        // empty.
                        var timestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

                        var body = "";

                        var headers = this.GenerateSignArguments(endpoint.Uri, "GET", body, timestamp, endpoint.MarketType);

                        response = await _requestClient.GetRequest(endpoint.Uri, headers).ConfigureAwait(false);


                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                return await ProcessResponse<T>(response, endpoint.ToString(), cacheKey, "json").ConfigureAwait(false);
            }
            finally
            {
                cacheKey = null;
            }
        }

        /// <summary>
        /// Writes the endpoint and status code to the console, then either returns the deserialized
        /// result or throws; it never returns null.
        /// </summary>
        private async Task<T> ProcessResponse<T>(HttpResponseMessage response, string endpoint, string cacheKey, string responseType = "json") where T : class
        {


            Console.WriteLine($"{endpoint} response {response.StatusCode}");


            // Only success-status replies are deserialized into T. A success body that is JSON
            // null or fails to parse still throws, from ReadAsync.
            if (response.IsSuccessStatusCode && responseType == "json")
            {
                var result = await ReadAsync<T>(response, endpoint, cacheKey).ConfigureAwait(false);
                return result;
            }
            else if (responseType == "json")
            {
                OkxError okxError = null;

                try
                {
                    // The error body is parsed as OkxError. If it is not valid JSON, only the
                    // parser's message is wrapped in the QuasaniaException thrown here.
                    okxError = JsonConvert.DeserializeObject<OkxError>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
                catch (Exception ex)
                {
                    throw new QuasaniaException("JsonConvert error ", new QuasaniaError { Message = ex.Message });
                }


                // An empty error body deserializes to null, so a blank OkxError keeps the throw
                // below working, with its fields at their defaults.
                if (okxError == null)
                {
                    okxError = new OkxError();
                }

                // Non-success replies always end in a QuasaniaException carrying the HTTP reason
                // phrase, the exchange code and message, and the endpoint.
                throw new QuasaniaException(response.ReasonPhrase, new QuasaniaError { Message = okxError.Message, Code = okxError.Code.ToString(), RequestMessage = endpoint });
            }

            // Reached only when responseType is not "json"; each caller in this class passes
            // "json".
            throw new QuasaniaException("responseType error ", new QuasaniaError { });

        }

        /// <summary>
        /// Проверка данных в кэше
        /// </summary>
        private bool TryGetCachedResult<T>(string key, out T result) where T : class
        {
            // Reports whether the key exists. result is filled from Get only in that case and is
            // null otherwise, so a present key counts as a hit whatever Get returns.
            result = null;

            var isCacheContent = _apiCache.Contains(key);

            result = isCacheContent ? _apiCache.Get<T>(key) : null;

            return isCacheContent;
        }









        public Task<T> ProcessPatchRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
        {
            // Any call throws NotSupportedException; no PATCH request is ever built or sent.
            throw new NotSupportedException();
        }

        public async Task<T> ProcessPostRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
        {
            string cacheKey = null;
            string body = null;

            try
            {

                // The key leaves out the body, so POSTs with different content to the same URI
                // share one cache entry.
                cacheKey = typeof(T).Name + ":" + endpoint.Uri.AbsoluteUri;

                //Check cache first
                if (_useCache && endpoint.UseCache)
                {
                    if (TryGetCachedResult<T>(cacheKey, out var cachedResult))
                    {
                        return cachedResult;
                    }
                }

                HttpResponseMessage response;

                switch (endpoint.SecurityType)
                {
                    case EndpointSecurityType.None:
                        response = await _requestClient.PostRequest(endpoint.Uri, content).ConfigureAwait(false);
                        break;

                    case EndpointSecurityType.Signed:
                        response = await _requestClient.SignedPostRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow).ConfigureAwait(false);
                        break;

                    case EndpointSecurityType.ApiKey:
                    // The endpoints mark the signed calls Private; they are signed the same way.
                    case EndpointSecurityType.Private:


                        var timestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

                        body = "";
                        // The content is read as text so the signature covers the exact body being
                        // posted. Null content is signed as an empty body.
                        if (content != null)
                        {
                            body = await content.ReadAsStringAsync().ConfigureAwait(false);
                        }

                        var headers = this.GenerateSignArguments(endpoint.Uri, "POST", body, timestamp, endpoint.MarketType);

                        response = await _requestClient.PostRequest(endpoint.Uri, content, headers).ConfigureAwait(false);


                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                body = null;

                return await ProcessResponse<T>(response, endpoint.ToString(), cacheKey, "json").ConfigureAwait(false);
            }
            finally
            {
                cacheKey = null;
                body = null;
            }
        }

        /// <summary>
        /// Unlike POST, content comes before receiveWindow in the parameter list, so positional
        /// callers must follow this order.
        /// </summary>
        public async Task<T> ProcessPutRequest<T>(EndpointData endpoint, HttpContent content = null, int receiveWindow = 5000, object[] args = null) where T : class
        {
            string cacheKey = null;

            try
            {

                cacheKey = typeof(T).Name + ":" + endpoint.Uri.AbsoluteUri;

                //Check cache first
                if (_useCache && endpoint.UseCache)
                {
                    if (TryGetCachedResult<T>(cacheKey, out var cachedResult))
                    {
                        return cachedResult;
                    }
                }

                HttpResponseMessage response;

                switch (endpoint.SecurityType)
                {
                    case EndpointSecurityType.None:
                        response = await _requestClient.PutRequest(endpoint.Uri, content).ConfigureAwait(false);
                        break;

                    // ApiKey and Private are signed as in POST, with method PUT and the content
                    // text as body.
                    case EndpointSecurityType.ApiKey:
                    case EndpointSecurityType.Private:

                        var timestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

                        var body = "";
                        if (content != null)
                        {
                            body = await content.ReadAsStringAsync().ConfigureAwait(false);
                        }

                        var headers = this.GenerateSignArguments(endpoint.Uri, "PUT", body, timestamp, endpoint.MarketType);

                        response = await _requestClient.PutRequest(endpoint.Uri, content, headers).ConfigureAwait(false);

                        break;

                    case EndpointSecurityType.Signed:
                        response = await _requestClient.SignedPutRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow).ConfigureAwait(false);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // responseType is left at its default of "json", the same value the other verbs
                // pass explicitly.
                return await ProcessResponse<T>(response, endpoint.ToString(), cacheKey).ConfigureAwait(false);
            }
            finally
            {
                cacheKey = null;
            }
        }

        private async Task<T> ReadAsync<T>(HttpResponseMessage response, string responseMessage, string cacheKey) where T : class
        {
            string result = await response.Content.ReadAsStringAsync().ConfigureAwait(false); ;

            T okxResult;

            try
            {
                // Parse failures become an OkxException that names the endpoint and carries the
                // parser's message.
                okxResult = JsonConvert.DeserializeObject<T>(result);
            }
            catch (Exception ex)
            {
                throw new OkxException($"JsonConvert error In API Caller: {responseMessage} - {ex.Message}",
                 new OkxError() { RequestMessage = responseMessage, Message = ex.Message });
            }

            // A body of JSON null, or an empty body, deserializes to null and is rejected with a
            // plain Exception.
            if (okxResult == null)
            {
                throw new Exception("Empty response");
            }

            // Results are stored whenever a cache manager exists, even for endpoints whose
            // UseCache is false; those endpoints never read them back. Any existing entry is
            // removed first, so the key holds only the fresh value with a new lifetime.
            if (_useCache)
            {
                if (_apiCache.Contains(cacheKey))
                {
                    _apiCache.Remove(cacheKey);
                }

                _apiCache.Add(okxResult, cacheKey, _cacheTime);
            }

            return okxResult;
        }

        /// <summary>
        /// Метод возвращает ошибку
        /// </summary>
        private OkxException ReturnError(HttpStatusCode code, OkxError error, string message)
        {
            var x = new OkxException();

            return x;
        }



        /// <summary>
        /// Generates headers for signed endpoints
        /// </summary>
        private Dictionary<string, string> GenerateSignArguments(Uri uri, string type, string body, string timestamp, string marketType, string passphrase = null)
        {
            // create string to sign: timestamp + method + requestPath + body
            string requestPath = uri.AbsolutePath + uri.Query;
            // The method is upper-cased, so lowercase verbs sign the same way. Example: a GET of
            // /a/b?c=1 with an empty body signs timestamp + "GET/a/b?c=1"; a POST appends its JSON
            // text after the query.
            string message = type.ToUpper() + requestPath + body;
            string stringToSign = timestamp + message;

            // The resulting Base64 text is what goes in OK-ACCESS-SIGN.
            string sign = HashHMACBase64(stringToSign, _secretKey);

            // The four headers carry the key, the signature, the same timestamp that was signed,
            // and the stored passphrase; the calling method hands them to the RequestClient.
            Dictionary<string, string> list = new Dictionary<string, string>
            {
                { "OK-ACCESS-KEY", _apiKey },
                { "OK-ACCESS-SIGN", sign },
                { "OK-ACCESS-TIMESTAMP", timestamp },
                { "OK-ACCESS-PASSPHRASE", _passphrase }
            };

            return list;
        }

        private string HashHMACBase64(string stringToSign, string key)
        {
            // Both the secret and the text to sign are converted to UTF-8 bytes before hashing,
            // and the digest is Base64-encoded.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                // A new HMACSHA256 is created and disposed on each call, so concurrent requests
                // share no hash state.
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToSign)));
            }
        }
    }
}
