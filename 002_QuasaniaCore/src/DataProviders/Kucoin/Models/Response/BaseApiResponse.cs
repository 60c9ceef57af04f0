using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// Generic envelope around the exchange's REST replies. Code is read as an int, and Msg may be
/// null.
/// </summary>
public class BaseApiResponse<T>
{
    [JsonProperty("code")]
    public int Code { get; set; }

    [JsonProperty("data")]
    public T Data { get; set; }

    [JsonProperty("msg")]
    public string? Msg { get; set; }
}
