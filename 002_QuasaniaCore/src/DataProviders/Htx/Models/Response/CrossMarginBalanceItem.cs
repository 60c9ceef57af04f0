using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// One cross-margin balance. Loans are their own currency names ("l" + currency); CurrencyName is
/// the currency under the name the repayment reads.
/// </summary>
public class CrossMarginBalanceItem
{
    [JsonProperty("currency")]
    public string Currency { get; set; }

    [JsonIgnore]
    public string CurrencyName => Currency;

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("balance")]
    public double Balance { get; set; }
}
