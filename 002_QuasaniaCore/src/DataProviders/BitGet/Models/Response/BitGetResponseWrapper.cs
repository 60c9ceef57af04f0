/*
 * Generic envelope for BitGet JSON replies: a status code, a message and a request time.
 * EpochTimeConverter reads the request time into a DateTime. The payload is typed by T.
 */
using System.Security.Principal;
using Quasania.Core.DataProviders.Common.Converters;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;

public class BitGetResponseWrapper<T>
{
    [JsonProperty("code")]
    public string Code { get; set; }

    [JsonProperty("msg")]
    public string Message { get; set; }

    [JsonProperty("requestTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime RequestTime { get; set; }

    /// <summary>
    /// With T unconstrained, T? only marks reference types nullable, so an absent payload leaves a
    /// reference-typed Data null.
    /// </summary>
    [JsonProperty("data")]
    public T? Data { get; set; }
}
