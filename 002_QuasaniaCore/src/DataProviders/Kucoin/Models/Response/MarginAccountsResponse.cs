/*
 * Wraps a list of account entries under the accounts key.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

public class MarginAccountsResponse
{
    [JsonProperty("accounts")]
    public List<AccountsResponse> Accounts { get; set; }
}
