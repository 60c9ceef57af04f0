using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Request;

/// <summary>
/// The body of the cross position limit query; unset fields are left out.
/// </summary>
public class HtxCrossPositionLimitRequest
{
    [JsonProperty("contract_code", NullValueHandling = NullValueHandling.Ignore)]
    public string ContractCode { get; set; }

    [JsonProperty("pair", NullValueHandling = NullValueHandling.Ignore)]
    public string Pair { get; set; }

    [JsonProperty("contract_type", NullValueHandling = NullValueHandling.Ignore)]
    public string ContractType { get; set; }

    [JsonProperty("business_type", NullValueHandling = NullValueHandling.Ignore)]
    public string BusinessType { get; set; }
}
