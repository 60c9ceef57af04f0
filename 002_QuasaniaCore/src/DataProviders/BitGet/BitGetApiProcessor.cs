/*
 * Sends BitGet REST GET and POST calls through the shared RequestClient, and can answer first from
 * a cache keyed by result type and URI. For signed endpoints, the caller's args supply the
 * signature and timestamp, and GetSignedHeaders places them beside the stored key and passphrase.
 * A non-success status becomes a BitGetException that names the call. A successful body is
 * deserialized to T and cached when caching is on.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.BitGet.Models;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Enums;

namespace Quasania.Core.DataProviders.BitGet
{
    /// <summary>
    /// Sends the client's REST calls. The client signs a private call itself and hands the
    /// signature and timestamp over in args: a GET passes (signature, timestamp), a POST
    /// (timestamp, signature). They go out with the key and passphrase as the ACCESS-* headers.
    /// The int that the callers pass in the receive-window slot is not used, and the text in the
    /// response-type slot names the call in an error. Answers are read as JSON.
    /// </summary>
    public class BitGetApiProcessor : IAPIProcessor
    {
        public const string AccessKeyHeader = "ACCESS-KEY";
        public const string AccessSignHeader = "ACCESS-SIGN";
        public const string AccessTimestampHeader = "ACCESS-TIMESTAMP";
        public const string AccessPassphraseHeader = "ACCESS-PASSPHRASE";
        public const string LocaleHeader = "locale";

        private readonly string _apiKey;
        private readonly string _secretKey;
        private readonly string _passphrase;
        private readonly IAPICacheManager _apiCache;
        private TimeSpan _cacheTime;
        /// <summary>
        /// Must be set through RequestClient before the first call, because Process calls it
        /// without a null check.
        /// </summary>
        private RequestClient _requestClient;

        public BitGetApiProcessor(string apiKey, string secretKey, IAPICacheManager apiCache, string passphrase)
        {
            _apiKey = apiKey;
            _secretKey = secretKey;
            _apiCache = apiCache;
            _passphrase = passphrase;
        }

        public RequestClient RequestClient
        {
            get { return _requestClient; }
            set { _requestClient = value; }
        }

        public void SetCacheTime(TimeSpan time)
        {
            // The lifetime given to every entry this processor adds to the cache.
            _cacheTime = time;
        }

        public Task<T> ProcessGetRequest<T>(EndpointData endpoint, int receiveWindow = 5000, string responseType = "json", params object[] args) where T : class
        {
            // Passes signIndex 0 and timestampIndex 1, so a signed GET needs args ordered
            // (signature, timestamp); responseType becomes the call name in an error.
            return Process<T>(HttpMethod.Get, endpoint, null, responseType, 0, 1, args);
        }

        public Task<T> ProcessPostRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, params object[] args) where T : class
        {
            // The indexes are swapped for POST, so args are ordered (timestamp, signature), and
            // the endpoint's text names the call in an error.
            return Process<T>(HttpMethod.Post, endpoint, content, endpoint.ToString(), 1, 0, args);
        }

        public Task<T> ProcessDeleteRequest<T>(EndpointData endpoint, int receiveWindow = 5000, params object[] args) where T : class
        {
            throw new NotSupportedException("The BitGet client sends no DELETE request.");
        }

        public Task<T> ProcessPatchRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, params object[] args) where T : class
        {
            throw new NotSupportedException("The BitGet client sends no PATCH request.");
        }

        public Task<T> ProcessPutRequest<T>(EndpointData endpoint, HttpContent content = null, int receiveWindow = 5000, params object[] args) where T : class
        {
            throw new NotSupportedException("The BitGet client sends no PUT request.");
        }

        /// <summary>
        /// The headers of a signed call; signIndex and timestampIndex say where args hold them.
        /// </summary>
        private Dictionary<string, string> GetSignedHeaders(object[] args, int signIndex, int timestampIndex)
        {
            // Both indexes are 0 or 1, so two args are enough; a null or shorter array fails here
            // before any request is sent.
            if (args == null || args.Length < 2)
            {
                throw new BitGetException("A signed BitGet request needs its signature and timestamp.");
            }

            return new Dictionary<string, string>
            {
                { AccessKeyHeader, _apiKey },
                { AccessSignHeader, args[signIndex]?.ToString() },
                { AccessTimestampHeader, args[timestampIndex]?.ToString() },
                { AccessPassphraseHeader, _passphrase },
                { LocaleHeader, "en-US" }
            };
        }

        private async Task<T> Process<T>(HttpMethod method, EndpointData endpoint, HttpContent content, string callName, int signIndex, int timestampIndex, object[] args) where T : class
        {
            // The key holds only the result type's name and the absolute URI, so the content of a
            // POST plays no part in it.
            string cacheKey = typeof(T).Name + ":" + endpoint.Uri.AbsoluteUri;
            // A hit returns before any headers are built, so a cached answer skips both signing
            // and the network.
            if (_apiCache != null && endpoint.UseCache && _apiCache.Contains(cacheKey))
            {
                return _apiCache.Get<T>(cacheKey);
            }

            // Public endpoints send no extra headers, and only Signed ones read args.
            Dictionary<string, string> headers = endpoint.SecurityType == EndpointSecurityType.Signed
                ? GetSignedHeaders(args, signIndex, timestampIndex)
                : null;

            HttpResponseMessage response = method == HttpMethod.Get
                ? await _requestClient.GetRequest(endpoint.Uri, headers).ConfigureAwait(false)
                : await _requestClient.PostRequest(endpoint.Uri, content, headers).ConfigureAwait(false);

            // The body is read before the status is checked, so an error body can still give the
            // exchange's code and message.
            string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                BitGetResponseWrapper<object> error = null;
                try
                {
                    // A body that is not JSON leaves error null, and the report falls back to the
                    // HTTP status alone.
                    error = JsonConvert.DeserializeObject<BitGetResponseWrapper<object>>(text);
                }
                catch (JsonException)
                {
                    // The answer is no JSON; the status alone is reported.
                }

                // With no parsed body, the code part stays empty and the reason phrase stands in
                // for the message.
                throw new BitGetException($"{callName}: {(int)response.StatusCode} {error?.Code} {error?.Message ?? response.ReasonPhrase}");
            }

            T result = JsonConvert.DeserializeObject<T>(text);
            // A null result, as from an empty body, is not cached, so the next call with the same
            // key goes to the exchange again.
            if (_apiCache != null && endpoint.UseCache && result != null)
            {
                _apiCache.Add(result, cacheKey, _cacheTime);
            }

            return result;
        }
    }
}
