/*
 * Generic list reply: OrderList holds the items of type T, while maxId and minId are kept unparsed
 * as strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;
public class SpotMarginOrdersResponseWrapper<T> {
    [JsonProperty("orderList")]
    public List<T> OrderList { get; set; }

    [JsonProperty("maxId")]
    public string MaxId { get; set; }

    [JsonProperty("minId")]
    public string MinId { get; set; }
}
