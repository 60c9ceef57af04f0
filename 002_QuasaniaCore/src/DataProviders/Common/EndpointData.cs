/*
 * Describes one HTTP endpoint: its address, security type and per-request flags such as caching,
 * proxy use and the need for an API key. The cache flag and query string are fixed by the
 * constructor, the HTTP method and market type stay settable, and ToString yields the absolute
 * address.
 */
using System;
using System.Net.Http;
using Quasania.Core.DataProviders.Enums;

namespace Quasania.Core.DataProviders.Common
{
    public class EndpointData
    {
        public Uri Uri;

        public EndpointSecurityType SecurityType;
    
        private readonly bool _useCache;

        private readonly string? _queryString;

        private HttpMethod _httpMethod;

        private string _marketType;

        public bool UseCache
        {
            get { return _useCache; }
        }
        public string? QueryString
        {
            get { return _queryString; }
        }
        public HttpMethod? HttpMethod
        {
            // Neither constructor sets the HTTP method, so it stays null until it is assigned.
            get { return _httpMethod; }
            set { _httpMethod = value; }
        }
        public string MarketType
        {
            get { return _marketType; }
            set { _marketType = value; }
        }

        public EndpointData() { }

        /// <summary>
        /// Optional arguments default to false or null, so a call with only uri and securityType
        /// gives an uncached, non-proxied endpoint with no query string.
        /// </summary>
        public EndpointData(Uri uri, EndpointSecurityType securityType, bool useCache = false, string? queryString = null, string marketType = null,
            bool apiKeyRequired = false, string methodName = null, string tag = null, bool useProxy = false)
        {
            Uri = uri;
            SecurityType = securityType;

            _useCache = useCache;
            _queryString = queryString;
            MarketType = marketType;
            ApiKeyRequired = apiKeyRequired;
            MethodName = methodName;
            Tag = tag;
            UseProxy = useProxy;
        }

        /// <summary>The endpoint wants the client's API key even when it is otherwise public.</summary>
        public bool ApiKeyRequired { get; }

        public string MethodName { get; }

        public string Tag { get; }

        /// <summary>The endpoint is reached through the provider's proxy host.</summary>
        public bool UseProxy { get; }

        public override string ToString()
        {
            // Uri must be set first, because the parameterless constructor leaves it null.
            return Uri.AbsoluteUri;
        }
    }
}
