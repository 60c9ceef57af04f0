/*
 * Turns request objects into URL query strings using one shared Newtonsoft settings object. A
 * request is serialized to JSON and read back as a JObject. Each top-level property then becomes
 * name=value, with the value formatted independently of locale and then URL-encoded.
 */
using System.Text.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Quasania.Core;
using Quasania.Core.DataProviders.Interfaces;
using System.Net;
using System.Linq;
using System.Globalization;

namespace Quasania.Core.DataProviders.Common;

public static class BaseEndpoints
{
    /// <summary>
    /// Uses camel-case names for properties without an explicit JsonProperty name, skips nulls,
    /// reads floats back as decimal to keep their exact digits, and leaves date strings as plain
    /// text.
    /// </summary>
    public static readonly JsonSerializerSettings Settings = new()
    {
        Formatting = Formatting.None,
        ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
        NullValueHandling = NullValueHandling.Ignore,
        FloatParseHandling = FloatParseHandling.Decimal,
        DateParseHandling = DateParseHandling.None
    };

    public static string GenerateQueryStringFromData(IRequest request)
    {
        if (request == null)
        {
            throw new Exception($"{nameof(request)} is null");
        }

        string json = JsonConvert.SerializeObject(request, Settings);
        JObject jsonObject = (JObject)JsonConvert.DeserializeObject(json, Settings);
        // Properties keep serialization order; for example, {"symbol":"BTC USDT","limit":100}
        // yields symbol=BTC+USDT&limit=100.
        return string.Join("&", jsonObject.Children().Cast<JProperty>().Where(a => a.Value != null).Select(a => a.Name + "=" + WebUtility.UrlEncode(FormatValue(a.Value))));
    }

    private static string FormatValue(JToken token)
    {
        if (token.Type == JTokenType.Boolean)
        {
            // Gives lowercase true/false, where plain ToString would yield True/False.
            return token.ToString(Formatting.None);
        }
        if ((token.Type == JTokenType.Float || token.Type == JTokenType.Integer) && token is JValue value)
        {
            return System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
        }
        return token.ToString();
    }
}
