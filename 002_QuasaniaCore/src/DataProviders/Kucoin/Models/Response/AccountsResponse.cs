/*
 * Maps one account entry from JSON onto typed properties: balance and available pass through
 * StringToDoubleConverter into nullable doubles, while holds stays a raw string.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

public class AccountsResponse
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("currency")]
    public string Currency { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    /// <summary>
    /// Nullable, so an absent balance field leaves null rather than zero.
    /// </summary>
    [JsonProperty("balance")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? Balance { get; set; }

    [JsonProperty("available")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? Available { get; set; }

    [JsonProperty("holds")]
    public string Holds { get; set; }
}
