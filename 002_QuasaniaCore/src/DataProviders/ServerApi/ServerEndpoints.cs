/*
 * Builds the endpoint descriptions the client calls. Each method joins the shared, settable
 * BaseUrl with a fixed relative path and pairs the resulting Uri with a security level: Token uses
 * Strong and every method under Data uses ConditionalStrong. GetLicense and Logout also turn their
 * request object into a query string through ParametersToString. That method serializes the
 * request with the shared Settings and flattens the JSON object into name=value pairs. A new
 * EndpointData is built on each call, so a change to BaseUrl or a path field affects only later
 * calls.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.ServerApi.Models.Request;
using Quasania.Core.DataProviders.ServerApi.Models.Response;

namespace Quasania.Core.DataProviders.ServerApi
{
    public static class ServerEndpoints
    {
        /// <summary>
        /// Compact output, camelCase keys and omitted nulls mean a request property left null adds
        /// nothing to the query string. Doubles stay doubles when the JSON is read back.
        /// </summary>
        private static readonly JsonSerializerSettings Settings =
            new JsonSerializerSettings
                {
                    Formatting = Formatting.None, 
                    ContractResolver = new CamelCasePropertyNamesContractResolver(), 
                    NullValueHandling = NullValueHandling.Ignore, 
                    FloatParseHandling = FloatParseHandling.Double
                };

        /// <summary>
        /// Paths are appended by plain string concatenation, so this value must end with a slash.
        /// Without one, the relative path is fused onto the last segment of the base.
        /// </summary>
        private static string _baseUrl = "https://h2server.fabrikam.example:5000/";

        internal static string PathVersion = "api/Data/GetFabrikamVersion";

        internal static string PathUpdaterVersion = "api/Data/GetFabrikamUpdaterVersion";

        internal static string PathExtensionVersion = "api/Data/GetExtensionVersion";

        public static string BaseUrl
        {
            get
            {
                return _baseUrl;
            }

            set
            {
                _baseUrl = value;
            }
        }

        internal static string PathToken = "api/Authorization/Token";

        internal static string PathGetLicense = "api/Data/GetLicense";

        internal static string PathLogout = "api/Data/Logout";

        internal static string PathAuth = "api/Data/Authenticate";

        internal static string PathSendOrder = "api/Data/Order";

        /// <summary>
        /// Returns the request's properties as name=value pairs joined by &amp;, with each value
        /// URL-encoded. For example, a LogoutRequest with SessionGuid "a b" gives sessionGuid=a+b,
        /// and a request with no set members gives an empty string. A null request throws.
        /// </summary>
        private static string ParametersToString(IRequest request)
        {
            if (request == null)
            {
                throw new Exception("No request object set!");
            }

            // Serializing and then reading the result back as a JObject applies the same naming
            // and null rules the wire uses, so the keys come out camelCase, for example
            // productGuid for GetLicenseRequest.
            var serializedRequest = JsonConvert.SerializeObject(request, Settings);
            var obj = (JObject)JsonConvert.DeserializeObject(serializedRequest, Settings);

            return string.Join("&", from prop in obj.Children().Cast<JProperty>()
                                    where prop.Value != null
                                    select string.Concat(prop.Name, "=", WebUtility.UrlEncode(prop.Value.ToString())));
        }

        public static class Authorization
        {
            public static EndpointData Token()
            {
                return new EndpointData(new Uri(BaseUrl + PathToken), EndpointSecurityType.Strong);
            }
        }

        public static class Data
        {
            internal static string PathGetLicenseData = "api/Data/GetLicenseData";

            public static EndpointData GetVersion(IRequest request)
            {
                return new EndpointData(new Uri(BaseUrl + PathVersion), EndpointSecurityType.ConditionalStrong);
            }

            public static EndpointData GetUpdaterVersion(IRequest request)
            {
                return new EndpointData(new Uri(BaseUrl + PathUpdaterVersion), EndpointSecurityType.ConditionalStrong);
            }

            public static EndpointData GetExtensionVersion(IRequest request)
            {
                return new EndpointData(new Uri(BaseUrl + PathExtensionVersion), EndpointSecurityType.ConditionalStrong);
            }

            public static EndpointData GetLicense(IRequest request)
            {
                string requestParameters = ParametersToString(request);

                // The prefix from RequestParameters separates the path from the query. An empty
                // parameter string still leaves the prefix on the Uri.
                return new EndpointData(
                    new Uri(BaseUrl + PathGetLicense + RequestParameters.RequestStringPrefix + requestParameters), 
                    EndpointSecurityType.ConditionalStrong);
            }

            public static EndpointData Logout(IRequest request)
            {
                string requestParameters = ParametersToString(request);

                return new EndpointData(
                    new Uri(BaseUrl + PathLogout + RequestParameters.RequestStringPrefix + requestParameters), 
                    EndpointSecurityType.ConditionalStrong);
            }

            public static EndpointData Authenticate()
            {
                return new EndpointData(new Uri(BaseUrl + PathAuth), EndpointSecurityType.ConditionalStrong);
            }

            public static EndpointData SendOrder(IRequest request)
            {
                return new EndpointData(new Uri(BaseUrl + PathSendOrder), EndpointSecurityType.ConditionalStrong);
            }
        }
    }
}
