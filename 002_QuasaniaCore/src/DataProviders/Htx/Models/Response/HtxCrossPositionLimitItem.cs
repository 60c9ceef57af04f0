using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// The position limit of one cross-margin contract, with the contract's leverage.
/// </summary>
public class HtxCrossPositionLimitItem
{
    [JsonProperty("contract_code")]
    public string ContractCode { get; set; }

    [JsonProperty("lever_rate")]
    public double LeverRate { get; set; }
}
