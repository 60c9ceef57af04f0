/*
 * Holds one cross-margin asset entry from a BitGet JSON response, read with Newtonsoft.Json: each
 * property binds to the key named in its JsonProperty attribute, and numeric fields pass through
 * the common converters to become double or long values.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;

/// <summary>
/// Properties with an initializer keep 0 when their key is absent from the JSON, because the
/// deserializer then never calls their setter.
/// </summary>
public class CrossMarginAssetsResponseItem
{
    [JsonProperty("coin")]
    public string Coin { get; set; }
    [JsonProperty("totalAmount"), JsonConverter(typeof(StringToDoubleConverter))]
    public double TotalAmount { get; set; } = 0;
    [JsonProperty("available"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Available { get; set; } = 0;
    [JsonProperty("frozen"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Frozen { get; set; } = 0;
    [JsonProperty("borrow"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Borrow { get; set; } = 0;
    [JsonProperty("interest"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Interest { get; set; } = 0;
    [JsonProperty("net"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Net { get; set; } = 0;
    /// <summary>
    /// cTime and uTime go through StringToLongConverter rather than the double converter, so both
    /// timestamps land in long properties.
    /// </summary>
    [JsonProperty("cTime"), JsonConverter(typeof(StringToLongConverter))]
    public long CreateTime { get; set; } = 0;
    [JsonProperty("uTime"), JsonConverter(typeof(StringToLongConverter))]
    public long UpdateTime { get; set; } = 0;
    [JsonProperty("coupon"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Coupon { get; set; } = 0; //体验金
}
