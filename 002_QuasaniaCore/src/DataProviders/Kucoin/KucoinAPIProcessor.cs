/*
 * Runs every KuCoin REST call through one path: each public Process*Request method hands its verb
 * to Process. Process answers from the cache when allowed, adds signed headers for private
 * endpoints and sends through RequestClient. It turns a failed status into QuasaniaException and
 * an unreadable body into KucoinException, then stores the result. RequestClient must be assigned
 * first, and results are cached with the SetCacheTime lifetime, which is TimeSpan.Zero until that
 * method is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Kucoin.Models.Response.Error;

namespace Quasania.Core.DataProviders.Kucoin
{
    /// <summary>
    /// Sends the KuCoin endpoints through the request client: public endpoints as they are,
    /// private ones signed with the KC-API headers (key version 2: the signature and the
    /// passphrase are Base64 HMAC-SHA256 with the secret). KuCoin has no receive window, so the
    /// receive-window argument is not read.
    /// </summary>
    public class KucoinAPIProcessor : IAPIProcessor
    {
        #region Constants

        public const string ApiKeyHeader = "KC-API-KEY";
        public const string SignHeader = "KC-API-SIGN";
        public const string TimestampHeader = "KC-API-TIMESTAMP";
        public const string PassphraseHeader = "KC-API-PASSPHRASE";
        public const string KeyVersionHeader = "KC-API-KEY-VERSION";
        public const string KeyVersion = "2";

        #endregion

        #region Fields

        private readonly string _apiKey;
        private readonly string _secretKey;
        private readonly string _passphrase;
        private readonly IAPICacheManager _apiCache;
        /// <summary>
        /// True only when the constructor received a cache, and it never changes afterwards.
        /// _apiCache is touched only while this is true.
        /// </summary>
        private readonly bool _useCache;
        private TimeSpan _cacheTime;
        /// <summary>
        /// Process and Send call this without a null check. Any request that reaches the network
        /// before the property is set throws NullReferenceException.
        /// </summary>
        private RequestClient _requestClient;

        #endregion

        /// <summary>
        /// A null cache turns caching off; with a cache, answers live for the time given to
        /// SetCacheTime.
        /// </summary>
        public KucoinAPIProcessor(string apiKey, string secretKey, string passphrase, IAPICacheManager apiCache)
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

        public RequestClient RequestClient
        {
            get { return _requestClient; }
            set { _requestClient = value; }
        }

        public void SetCacheTime(TimeSpan time)
        {
            _cacheTime = time;
        }

        public Task<T> ProcessGetRequest<T>(EndpointData endpoint, int receiveWindow = 5000, string responseType = "json", params object[] args) where T : class
        {
            return Process<T>(HttpMethod.Get, endpoint, null);
        }

        public Task<T> ProcessDeleteRequest<T>(EndpointData endpoint, int receiveWindow = 5000, params object[] args) where T : class
        {
            return Process<T>(HttpMethod.Delete, endpoint, null);
        }

        public Task<T> ProcessPostRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, params object[] args) where T : class
        {
            return Process<T>(HttpMethod.Post, endpoint, content);
        }

        public Task<T> ProcessPatchRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, params object[] args) where T : class
        {
            return Process<T>(HttpMethod.Patch, endpoint, content);
        }

        /// <summary>
        /// Unlike POST and PATCH, content comes before receiveWindow here, so positional callers
        /// must pass the arguments in this order.
        /// </summary>
        public Task<T> ProcessPutRequest<T>(EndpointData endpoint, HttpContent content = null, int receiveWindow = 5000, params object[] args) where T : class
        {
            return Process<T>(HttpMethod.Put, endpoint, content);
        }

        /// <summary>
        /// The KC-API headers of a private request: the signature covers timestamp + method + path
        /// with query + body.
        /// </summary>
        public Dictionary<string, string> GetSignedHeaders(HttpMethod method, Uri uri, string body, long timestamp)
        {
            string time = timestamp.ToString(CultureInfo.InvariantCulture);
            return new Dictionary<string, string>
            {
                { ApiKeyHeader, _apiKey },
                { SignHeader, HashHmacBase64(time + method.Method.ToUpperInvariant() + uri.PathAndQuery + body, _secretKey) },
                { TimestampHeader, time },
                { PassphraseHeader, HashHmacBase64(_passphrase, _secretKey) },
                { KeyVersionHeader, KeyVersion }
            };
        }

        private async Task<T> Process<T>(HttpMethod method, EndpointData endpoint, HttpContent content) where T : class
        {
            // The key has no body in it, so cached answers of one address share an entry.
            string cacheKey = typeof(T).Name + ":" + endpoint.Uri.AbsoluteUri;
            // Reading from the cache needs both the processor cache and the endpoint's UseCache
            // flag. Storing at the end checks only the processor cache, so answers from endpoints
            // with UseCache off are stored but never read back here.
            if (_useCache && endpoint.UseCache && _apiCache.Contains(cacheKey))
            {
                return _apiCache.Get<T>(cacheKey);
            }

            Dictionary<string, string> headers;
            switch (endpoint.SecurityType)
            {
                case EndpointSecurityType.None:
                    headers = null;
                    break;
                case EndpointSecurityType.Private:
                    // The body is read before sending so the signature covers exactly the text
                    // that goes out. Reading buffers the content, so it can still be sent
                    // afterwards. A private call without content signs an empty body.
                    string body = content == null ? string.Empty : await content.ReadAsStringAsync().ConfigureAwait(false);
                    // One timestamp feeds both the signed text and the timestamp header, so the
                    // two always match.
                    headers = GetSignedHeaders(method, endpoint.Uri, body, _requestClient.GetTimestamp());
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(endpoint), endpoint.SecurityType, "KuCoin endpoints are public or private");
            }

            HttpResponseMessage response = await Send(method, endpoint.Uri, content, headers).ConfigureAwait(false);
            // The body is read as text before the status check because both the error branch and
            // the success branch parse it.
            string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                KucoinError error;
                try
                {
                    // A body such as "null", or an empty text, deserializes to null and is
                    // replaced by a blank error.
                    error = JsonConvert.DeserializeObject<KucoinError>(text) ?? new KucoinError();
                }
                catch (JsonException)
                {
                    // A body that is no JSON (a gateway page) keeps only the HTTP status.
                    error = new KucoinError();
                }
                // The exception's message is the HTTP reason phrase. The exchange's own code and
                // message, when the body had them, travel in the QuasaniaError together with the
                // endpoint text.
                throw new QuasaniaException(response.ReasonPhrase, new QuasaniaError
                {
                    Message = error.Message,
                    Code = error.Code.ToString(CultureInfo.InvariantCulture),
                    RequestMessage = endpoint.ToString()
                });
            }

            // Read throws KucoinException when the text does not fit T, so a parse failure
            // surfaces as a different exception type than an HTTP failure.
            T result = Read<T>(text, endpoint.ToString());
            // A body that parses to null also throws, so callers never receive null and null is
            // never cached.
            if (result == null)
            {
                throw new KucoinException("Empty response: " + endpoint, new KucoinError { RequestMessage = endpoint.ToString() });
            }

            if (_useCache)
            {
                // An entry can already exist when the endpoint skips cache reads or a concurrent
                // call stored one. It is removed so the newest answer replaces it.
                if (_apiCache.Contains(cacheKey))
                {
                    _apiCache.Remove(cacheKey);
                }
                _apiCache.Add(result, cacheKey, _cacheTime);
            }
            return result;
        }

        private Task<HttpResponseMessage> Send(HttpMethod method, Uri uri, HttpContent content, Dictionary<string, string> headers)
        {
            if (method == HttpMethod.Get)
            {
                return _requestClient.GetRequest(uri, headers);
            }
            if (method == HttpMethod.Delete)
            {
                return _requestClient.DeleteRequest(uri, headers);
            }
            if (method == HttpMethod.Post)
            {
                return _requestClient.PostRequest(uri, content, headers);
            }
            if (method == HttpMethod.Put)
            {
                return _requestClient.PutRequest(uri, content, headers);
            }
            // Every verb other than GET, DELETE, POST and PUT is sent as PATCH. PatchRequest takes
            // the headers before the content.
            return _requestClient.PatchRequest(uri, headers, content);
        }

        private static T Read<T>(string text, string endpoint) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(text);
            }
            catch (Exception ex)
            {
                // Any exception from deserializing, not only JSON errors, is rewrapped with the
                // endpoint text and the original message.
                throw new KucoinException($"JsonConvert error In API Caller: {endpoint} - {ex.Message}",
                    new KucoinError { RequestMessage = endpoint, Message = ex.Message });
            }
        }

        private static string HashHmacBase64(string text, string key)
        {
            // A null key or text is hashed as an empty string instead of throwing.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key ?? string.Empty)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
            }
        }
    }
}
