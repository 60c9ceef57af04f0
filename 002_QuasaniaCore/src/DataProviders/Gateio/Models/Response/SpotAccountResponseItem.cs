/*
 * Holds one currency balance entry, with available and locked left as raw strings;
 * AccountCurrencyModel reads the same keys but converts available.
 */
namespace Quasania.Core.DataProviders.GateIo.Models.Response;

public class SpotAccountResponseItem {
    [Newtonsoft.Json.JsonProperty("currency")]
    public string Currency { get; set; }
    
    [Newtonsoft.Json.JsonProperty("available")]
    public string Available { get; set; }
    
    [Newtonsoft.Json.JsonProperty("locked")]
    public string Locked { get; set; }
    
    [Newtonsoft.Json.JsonProperty("update_id")]
    public int UpdateId { get; set; }
}
