using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// One page of an order list and the number of pages there are.
/// </summary>
public class OrderListData<T>
{
    [JsonProperty("totalPage")]
    public int TotalPage { get; set; }

    [JsonProperty("items")]
    public List<T> Items { get; set; }
}
