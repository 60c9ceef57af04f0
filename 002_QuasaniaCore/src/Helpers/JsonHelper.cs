/*
 * Thin wrappers over Newtonsoft.Json. ToObject reads ISO-format dates. ToJson can leave
 * null-valued members out of the output.
 */
namespace Quasania.Core.Helpers;

using Newtonsoft.Json;

using System.IO.Compression;
using System.Security.Cryptography;

public static class JsonHelper
{
    public static T ToObject<T>(string json)
    {
        // With Unspecified handling, parsed DateTime values keep their ticks but get Kind
        // Unspecified.
        var settings = new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.IsoDateFormat, DateTimeZoneHandling =  DateTimeZoneHandling.Unspecified};
        return JsonConvert.DeserializeObject<T>(json, settings);
    }

    public static string ToJson(object obj, bool ignoreNull = false)
    {
        if (ignoreNull)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            return JsonConvert.SerializeObject(obj, settings);
        }
        // Default settings write null members explicitly.
        return JsonConvert.SerializeObject(obj);

    }
}
