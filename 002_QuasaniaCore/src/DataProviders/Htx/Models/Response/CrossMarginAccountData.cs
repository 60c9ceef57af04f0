using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// The cross-margin account with its balances per currency and balance type.
/// </summary>
public class CrossMarginAccountData
{
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("list")]
    public List<CrossMarginBalanceItem> Balances { get; set; }
}
