using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// One USDT-margined futures account (swap_account_info): margin balance, unrealized profit and
/// the leverage of its contract.
/// </summary>
public class HtxFutureAccountInfo
{
    [JsonProperty("contract_code")]
    public string ContractCode { get; set; }

    [JsonProperty("margin_asset")]
    public string MarginCurrency { get; set; }

    [JsonProperty("margin_balance")]
    public double MarginBalance { get; set; }

    [JsonProperty("profit_unreal")]
    public double UnrealisedPNL { get; set; }

    [JsonProperty("lever_rate")]
    public double LeverRate { get; set; }
}
