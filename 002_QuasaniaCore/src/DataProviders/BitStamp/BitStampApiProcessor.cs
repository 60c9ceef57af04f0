/*
 * Sends GET, DELETE, POST, PUT and PATCH calls through a settable RequestClient and turns each
 * reply into a typed object. When a cache manager was supplied and the endpoint allows caching,
 * every Process method first looks up a key made from the result type and the full URI, and
 * returns a hit without any network call. Otherwise the endpoint's security type picks either a
 * plain request or one carrying the BITSTAMP X-Auth headers, built from the API key and three
 * caller-supplied args. Every reply goes through ProcessResponse, which reads the body once, hands
 * it to ErrorHandling.CheckError and then deserializes it. RequestClient must be assigned before
 * any request that misses the cache.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Interfaces;


namespace Quasania.Core.DataProviders.BitStamp
{
    public class BitStampApiProcessor : IAPIProcessor
    {
        /// <summary>
        /// Sent in the X-Auth header as "BITSTAMP " followed by this key.
        /// </summary>
        private readonly string apiKey;
        private readonly string secretKey;
        const string XAuthHeader = "X-Auth";
        const string XAuthSignatureHeader = "X-Auth-Signature";
        const string XAuthNonceHeader = "X-Auth-Nonce";
        const string XAuthTimestampHeader = "X-Auth-Timestamp";
        const string XAuthVersionHeader = "X-Auth-Version";
        const string ContentTypeHeader = "Content-Type";
        private readonly bool cachingEnabled;
        private readonly IAPICacheManager apiCacheManager;
        /// <summary>
        /// Starts at 21 minutes when a cache manager is given and can be replaced through
        /// SetCacheTime.
        /// </summary>
        private TimeSpan cacheTimeSpan;

        /// <summary>
        /// Every request path reads this property, so a null value throws only when a call misses
        /// the cache.
        /// </summary>
        public RequestClient RequestClient { get; set; }
        readonly string apiVersion;

        /// <summary>
        /// Caching is switched on only by a non-null cache manager; with null, cachingEnabled stays
        /// false and cache lookups are skipped for good.
        /// </summary>
        public BitStampApiProcessor(string apiKey, string secretKey, IAPICacheManager apiCacheManager)
        {
            this.apiKey = apiKey;
            this.secretKey = secretKey;

            if (apiCacheManager != null)
            {
                this.apiCacheManager = apiCacheManager;
                this.cachingEnabled = true;
                this.cacheTimeSpan = TimeSpan.FromMinutes(21);
            }
        }


        public void SetCacheTime(TimeSpan time)
        {
            this.cacheTimeSpan = time;
        }

        public async Task<T> ProcessGetRequest<T>(EndpointData endpoint, int receiveWindow = 5000, string responseType = "json", object[] args = null) where T : class
        {
            // The key pairs the result type's name with the absolute URI, query included, so one
            // URI read as two different types gives two separate entries.
            string Key = typeof(T).Name + "_" + endpoint.Uri.AbsoluteUri;

            // Both switches must be on, and a hit returns before any header is built or args is
            // read.
            if (cachingEnabled && endpoint.UseCache)
            {
                T item;
                if (TryGetCachedItem(Key, out item))
                    return item;
            }

            T item2;


            switch (endpoint.SecurityType)
            {
                // None and ApiKey both send the bare request with no added headers, so the API key
                // itself goes out only in signed calls.
                case EndpointSecurityType.None:
                case EndpointSecurityType.ApiKey:
                {
                    var response = await RequestClient.GetRequest(endpoint.Uri).ConfigureAwait(false);
                    item2 = await ProcessResponse<T>(response, endpoint.ToString(), Key).ConfigureAwait(false);
                    break;
                }
                case EndpointSecurityType.Signed:
                {
                    // A signed call needs args holding the signature, nonce and timestamp in that
                    // order: a null args throws NullReferenceException and fewer than three items
                    // throws IndexOutOfRangeException.
                    var response = await RequestClient.GetRequest(endpoint.Uri, new Dictionary<string, string> {
                        { XAuthHeader, "BITSTAMP " + apiKey },
                        { XAuthSignatureHeader, args[0].ToString() },
                        { XAuthNonceHeader, args[1].ToString() },
                        { XAuthTimestampHeader, args[2].ToString() },
                        { XAuthVersionHeader, "v2" }
                    }).ConfigureAwait(false);
                    item2 = await ProcessResponse<T>(response, endpoint.ToString(), Key).ConfigureAwait(false);
                    break;
                }

                // Trade, and any other value not listed, ends up here, so a GET can't be sent for
                // a trade endpoint.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return item2;
        }

        public async Task<T> ProcessDeleteRequest<T>(EndpointData endpoint, int receiveWindow = 5000, object[] args = null) where T : class
        {
            string Key = typeof(T).Name + "_" + endpoint.Uri.AbsoluteUri;

            if (cachingEnabled && endpoint.UseCache)
            {
                T item;
                if (TryGetCachedItem(Key, out item))
                    return item;
            }


            T item2;
        
            switch (endpoint.SecurityType)
            {
                case EndpointSecurityType.None:
                case EndpointSecurityType.ApiKey:
                {
                    // Like GET, DELETE uses the cache lookup first, so a cached DELETE result can
                    // be returned without any request being sent.
                    var response = await RequestClient.DeleteRequest(endpoint.Uri).ConfigureAwait(false);
                    item2 = await ProcessResponse<T>(response, endpoint.ToString(), Key).ConfigureAwait(false);
                    break;
                }
                case EndpointSecurityType.Signed:
                {
                    var response = await RequestClient.DeleteRequest(endpoint.Uri, new Dictionary<string, string> {
                        { XAuthHeader, "BITSTAMP " + apiKey },
                        { XAuthSignatureHeader, args[0].ToString() },
                        { XAuthNonceHeader, args[1].ToString() },
                        { XAuthTimestampHeader, args[2].ToString() },
                        { XAuthVersionHeader, "v2" }
                    }).ConfigureAwait(false);

                    item2 = await ProcessResponse<T>(response, endpoint.ToString(), Key).ConfigureAwait(false);
                    break;
                }

                // Only POST accepts Trade, and DELETE throws for it.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return item2;
        }


        public async Task<T> ProcessPostRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
        {
            string Key = typeof(T).Name + "_" + endpoint.Uri.AbsoluteUri;

            if (cachingEnabled && endpoint.UseCache)
            {
                T item;
                if (TryGetCachedItem(Key, out item))
                    return item;
            }

            // The auth headers are added only for a signed or trade endpoint, so only such a POST reads
            // args[0..2], and args must then hold three items.
            var headers = endpoint.SecurityType is EndpointSecurityType.None or EndpointSecurityType.ApiKey
                ? new Dictionary<string, string>()
                : new Dictionary<string, string> {
                { XAuthHeader, "BITSTAMP " + apiKey },
                { XAuthSignatureHeader, args[0].ToString() },
                { XAuthNonceHeader, args[1].ToString() },
                { XAuthTimestampHeader, args[2].ToString() },
                { XAuthVersionHeader, "v2" },
            };

            // This is a case-sensitive substring test on the whole URI, so any path or query
            // containing "buy" gets a form-urlencoded Content-Type, even when content is null.
            if (endpoint.Uri.ToString().Contains("buy"))
            {
                headers.Add(ContentTypeHeader, "application/x-www-form-urlencoded");
            } else if (content != null)
            {
                // If content is given but has no ContentType header set, ContentType is null and
                // this line throws.
                headers.Add(ContentTypeHeader, content.Headers.ContentType.ToString());

            }

            T item2;

            switch (endpoint.SecurityType)
            {
                case EndpointSecurityType.None:
                case EndpointSecurityType.ApiKey:
                {
                    // The headers dictionary is not passed on this branch, so the Content-Type
                    // chosen above applies only to Signed and Trade posts.
                    var response = await RequestClient.PostRequest(endpoint.Uri, content).ConfigureAwait(false);
                    item2 = await ProcessResponse<T>(response, endpoint.ToString(), Key).ConfigureAwait(false);
                    break;
                }
                case EndpointSecurityType.Signed:
                case EndpointSecurityType.Trade:
                {
                    // Signed and Trade send the same five auth headers plus any Content-Type added
                    // above.
                    var response = await RequestClient.PostRequest(endpoint.Uri, content, headers).ConfigureAwait(false);
                    item2 = await ProcessResponse<T>(response, endpoint.ToString(), Key).ConfigureAwait(false);
                    break;
                }

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return item2;
        }


        public async Task<T> ProcessPutRequest<T>(EndpointData endpoint, HttpContent content = null, int receiveWindow = 5000, object[] args = null) where T : class
        {
            string Key = typeof(T).Name + "_" + endpoint.Uri.AbsoluteUri;
            
            if (cachingEnabled && endpoint.UseCache)
            {
                T item;
                if (TryGetCachedItem(Key, out item))
                    return item;
            }

            // An empty dictionary is passed on the None and ApiKey branch; it doesn't take part in
            // signed calls, which build their own headers.
            var headers = new Dictionary<string, string>();
    
            T item2;
            switch (endpoint.SecurityType)
            {
                case EndpointSecurityType.None:
                case EndpointSecurityType.ApiKey:
                {
                    var response = await RequestClient.PutRequest(endpoint.Uri, content, headers).ConfigureAwait(false);
                    item2 = await ProcessResponse<T>(response, endpoint.ToString(), Key).ConfigureAwait(false);
                    break;
                }
                case EndpointSecurityType.Signed:
                {
                    // Unlike POST, a signed PUT adds no Content-Type header of its own, and Trade
                    // falls through to the default case.
                    var response = await RequestClient.PutRequest(endpoint.Uri, content, new Dictionary<string, string> {
                        { XAuthHeader, "BITSTAMP " + apiKey },
                        { XAuthSignatureHeader, args[0].ToString() },
                        { XAuthNonceHeader, args[1].ToString() },
                        { XAuthTimestampHeader, args[2].ToString() },
                        { XAuthVersionHeader, "v2" }
                    }).ConfigureAwait(false);

                    item2 = await ProcessResponse<T>(response, endpoint.ToString(), Key).ConfigureAwait(false);
                    break;
                }

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return item2;
        }

        public async Task<T> ProcessPatchRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) 
            where T : class
        {
            string Key = typeof(T).Name + "_" + endpoint.Uri.AbsoluteUri;

            if (cachingEnabled && endpoint.UseCache)
            {
                T item;
                if (TryGetCachedItem(Key, out item))
                    return item;
            }

            // As in PUT, an empty dictionary goes with unsigned calls.
            var headers = new Dictionary<string, string>();

            T item2;
            switch (endpoint.SecurityType)
            {
                case EndpointSecurityType.None:
                case EndpointSecurityType.ApiKey:
                {
                    // PatchRequest takes headers before content, which is the reverse of
                    // PutRequest and PostRequest.
                    var response = await RequestClient.PatchRequest(endpoint.Uri, headers, content).ConfigureAwait(false);
                    item2 = await ProcessResponse<T>(response, endpoint.ToString(), Key).ConfigureAwait(false);
                    break;
                }
                case EndpointSecurityType.Signed:
                {
                    var response = await RequestClient.PatchRequest(endpoint.Uri, new Dictionary<string, string> {
                        { XAuthHeader, "BITSTAMP " + apiKey },
                        { XAuthSignatureHeader, args[0].ToString() },
                        { XAuthNonceHeader, args[1].ToString() },
                        { XAuthTimestampHeader, args[2].ToString() },
                        { XAuthVersionHeader, "v2" }
                    }, content).ConfigureAwait(false);

                    item2 = await ProcessResponse<T>(response, endpoint.ToString(), Key).ConfigureAwait(false);
                    break;
                }

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return item2;
        }

        /// <summary>
        /// Only called when cachingEnabled is true, so apiCacheManager is non-null here.
        /// </summary>
        bool TryGetCachedItem<T>(string key, out T item) where T : class
        {
            item = default(T);

            // Contains is asked first so a missing key gives false with a default item; if the key
            // is found, whatever Get returns is passed back and true is returned, even when that
            // value is null.
            bool itemFound = this.apiCacheManager.Contains(key);
            item = itemFound ? this.apiCacheManager.Get<T>(key) : default(T);

            return itemFound;
        }

        async Task<T> ProcessResponse<T>(HttpResponseMessage response, string requestString, string key) where T : class
        {
            // The body is read once as a string so that the same text reaches both the error check
            // and the deserializer.
            string responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            // CheckError gets the response, the endpoint's string form and the body, and
            // deserialization runs only after it finishes without throwing.
            await ErrorHandling.CheckError(response, requestString, responseString);
            // The key parameter is not used here, so this method returns the result without
            // putting it into the cache.
            return ErrorHandling.DeserializeResponse<T>(responseString);

        }
    }
}
