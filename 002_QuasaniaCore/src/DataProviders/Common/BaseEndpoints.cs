using System.Text.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Quasania.Core;
using Quasania.Core.DataProviders.Interfaces;
using System.Net;
using System.Linq;

namespace Quasania.Core.DataProviders.Common;

public static class BaseEndpoints
{
    public static readonly JsonSerializerSettings Settings = new()
    {
        Formatting = Formatting.None,
        ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
        NullValueHandling = NullValueHandling.Ignore,
        FloatParseHandling = FloatParseHandling.Double
    };

    public static string GenerateQueryStringFromData(IRequest request)
    {
        if (request == null)
        {
            throw new Exception($"{nameof(request)} is null");
        }

        string json = JsonConvert.SerializeObject(request, Settings);
        // This re-parses the JSON so that the converter and JsonProperty names decide both the
        // keys and the formatting of the values. The cast fails unless the request serializes to
        // an object.
        JObject jsonObject = (JObject)JsonConvert.DeserializeObject(json, Settings);
        // Keys keep the order in which they were serialized. Each value is URL-encoded, so for
        // example "a b" becomes "a+b".
        return string.Join("&", jsonObject.Children().Cast<JProperty>().Where(a => a.Value != null).Select(a => a.Name + "=" + WebUtility.UrlEncode(a.Value.ToString())));
    }
}
