/*
 * Builds endpoint descriptions for the feed by joining fixed base addresses with a path into a
 * Uri, paired with basic-auth security and proxy use. Instrument search and historical data derive
 * part of that path from the request. The request is turned into a query string of its non-null
 * properties, with camel-case names, joined by '&'. The live address is handed back as a plain
 * string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Net;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.DxFeed;

public static class DxFeedEndpoints
{
    internal static string TokenBaseUrl = "https://demo.dxfeed.com/services/rest/token/access";
    
    internal static string InstrumentsBaseUrl = "https://demo.dxfeed.com/services/rest/graal/demo/cases/instruments";
    internal static string HistoricalDataBaseUrl = "https://tools.dxfeed.com/cpanel/clouds/demo/chartdata";
    internal static string LiveBaseUrl = "ws://127.0.0.1:8080";
    
    public static class Authorization
    {
        public static EndpointData Token(IRequest request)
        {
            return new EndpointData(
                new Uri(TokenBaseUrl),
                EndpointSecurityType.BasicAuth,
                useProxy: true);
        }
    }

    public static class MarketData
    {
        /// <summary>
        /// Camel-case names and omitted nulls shape the query keys, and decimal float parsing keeps
        /// numbers as written when the JSON is read back.
        /// </summary>
        private static readonly JsonSerializerSettings Config = new()
        {
            Formatting = Formatting.Indented,
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Decimal
        };
        
        public static EndpointData Instruments(IRequest request)
        {
            return new EndpointData(
                uri: new Uri($"{InstrumentsBaseUrl}/commons.txt"),
                securityType: EndpointSecurityType.BasicAuth,
                useProxy: true);
        }

        public static EndpointData FindInstruments(IRequest request)
        {
            // An empty query, meaning no non-null properties, selects the full symbol list.
            // Otherwise the upper-cased query goes straight before ".txt", so {"symbol":"es"}
            // gives "all-futures-symbolsSYMBOL=ES.txt".
            var search = ParseFiltersToCommands(request).ToUpper();
            if (string.IsNullOrEmpty(search))
            {
                return new EndpointData(
                    uri: new Uri($"{InstrumentsBaseUrl}/all-futures-symbols.txt"),
                    securityType: EndpointSecurityType.BasicAuth,
                    useProxy: true);
            }
            
            return new EndpointData(
                uri: new Uri($"{InstrumentsBaseUrl}/all-futures-symbols{search.ToUpper()}.txt"),
                securityType: EndpointSecurityType.BasicAuth,
                useProxy: true);
        }
        
        public static EndpointData HistoricalData(IRequest request)
        {
            // Unlike FindInstruments, the query is used as the file name without upper-casing.
            var symbol = ParseFiltersToCommands(request);
            return new EndpointData(
                uri: new Uri($"{HistoricalDataBaseUrl}/{symbol}.json"),
                securityType: EndpointSecurityType.BasicAuth,
                useProxy: true);
        }
        
        /// <summary>
        /// Returns the websocket address as text, not as EndpointData.
        /// </summary>
        public static string Live()
        {
            return LiveBaseUrl;
        }

        internal static string SymbolMonthsSearchBaseUrl = "https://www.dxfeed.com/en/api/services/futures-symbols/symbol-months/prod/symbols/list/";

        private static string ParseFiltersToCommands(IRequest request)
        {
            if (request == null)
            {
                throw new Exception("DxFeedEndpoints. Parameters is null");
            }

            // The request is serialized and parsed back so that its properties become JSON
            // name/value pairs. The cast requires the result to be a JSON object.
            var json = (JObject) JsonConvert.DeserializeObject(JsonConvert.SerializeObject(request, Config) ?? "", Config)!;
            // Only values are URL-encoded, so a Ticker of "A B" gives "ticker=A+B".
            return string.Join("&",
                json.Children().Cast<JProperty>().Where(p => p.Value != null)
                    .Select(p => $"{p.Name}={WebUtility.UrlEncode(p.Value?.ToString())}"));
        }
    }
}
