using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// Envelope for replies whose data is a list. It has no msg field.
/// </summary>
public class BaseCollectionResponse<T> where T : class
{
    [JsonProperty("code")]
    public int Code { get; set; }

    [JsonProperty("data")]
    public List<T> Data { get; set; }
}
