/*
 * Maps one currency balance entry from JSON through Newtonsoft.Json, and turns the text value of
 * "available" into a double with StringToDoubleConverter.
 */
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.GateIo.Models.Response.Orders;

public class AccountCurrencyModel {
    [Newtonsoft.Json.JsonProperty("currency")]
    public string Currency { get; set; }
    
    [Newtonsoft.Json.JsonProperty("available")]
    [Newtonsoft.Json.JsonConverter(typeof(StringToDoubleConverter))]
    public double Available { get; set; }
    
    [Newtonsoft.Json.JsonProperty("locked")]
    public double Locked { get; set; }
    
    [Newtonsoft.Json.JsonProperty("update_id")]
    public int UpdateId { get; set; }
}
