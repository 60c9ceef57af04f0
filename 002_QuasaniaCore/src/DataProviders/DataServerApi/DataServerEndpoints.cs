/*
 * Builds the URLs of the data server endpoints from a settable base URL. Each Uri is wrapped in
 * EndpointData together with its security type. The token endpoint is public and the data
 * endpoints are private. For candle requests, the request object's serialized properties become
 * the query string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Net;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.DataServerApi.Models.Request;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.DataServerApi
{
    public static class DataServerEndpoints
    {
        /// <summary>
        /// Camel-case names and ignored nulls mean a property left null never shows up as a query
        /// parameter.
        /// </summary>
        private static readonly JsonSerializerSettings _serializerSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Decimal,
            DateParseHandling = DateParseHandling.None
        };

        private static string _baseUrl = "http://localhost:5031/api/";

        internal static string _tokenEndpoint = "Authorization/VallaNex";
        internal static string _dataEndpoint = "Data/VallaNex";

        /// <summary>
        /// BaseUrl is static, so changing it affects every endpoint built afterwards.
        /// </summary>
        public static string BaseUrl { get => _baseUrl; set => _baseUrl = value; }

        public static class Authorization
        {
            public static EndpointData Token()
            {
                return new EndpointData(
                    new Uri(BaseUrl + _tokenEndpoint ),
                    EndpointSecurityType.Public,
                    apiKeyRequired: false,
                    methodName: null, tag: null);
            }
        }

        public static class Data
        {
            internal static string _candlesEndpoint = "{0}/Candles";
            
            public static EndpointData Candles(IRequest request)
            {
                // A query string is added only for a GetCandlesRequest with a symbol. Any other
                // request, or an empty symbol, gets the bare data URL.
                if (request is GetCandlesRequest candlesRequest && !string.IsNullOrEmpty(candlesRequest.Symbol))
                {
                    string endpointQueryParams = GetEndpointQueryParams(request);

                    var _endpoint = BaseUrl + _dataEndpoint + "/Candles?" + endpointQueryParams;

                    return new EndpointData(new Uri(_endpoint), EndpointSecurityType.Private, apiKeyRequired: false, methodName: null, tag: null);
                }
                else
                {
                    var _endpoint = BaseUrl + _dataEndpoint;
                    return new EndpointData(new Uri(_endpoint), EndpointSecurityType.Private, apiKeyRequired: false, methodName: null, tag: null);
                }
            }
        }

        private static string GetEndpointQueryParams(IRequest request)
        {
            if (request == null)
            {
                throw new Exception($"Попытка создать endpoint с классом запроса неизвестного типа.");
            }

            // The request goes through a JSON round trip to obtain its property names and values
            // in DataMember order as JObject properties.
            var requestJObject = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(request, _serializerSettings), _serializerSettings);
            // For example, Symbol "BTC USDT" and TimeFrame "1h" with everything else null give
            // "symbol=BTC+USDT&timeFrame=1h". UrlEncode turns the space into '+'.
            var parameters = string.Join("&", requestJObject.Children()
                .Cast<JProperty>()
                .Where(prop => ((object)prop.Value != null))
                .Select(prop => prop.Name + "=" + System.Net.WebUtility.UrlEncode(prop.Value.ToString())));

            return parameters;
        }
    }
}
