/*
 * Request model written with Newtonsoft.Json under the property names shown. Amount is handled by
 * StringToDoubleConverter instead of the default number handling.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Htx.Models.Request;

public class HtxRepayLoanRequest
{
    [JsonProperty("accountId")]
    public long AccountId { get; set; }

    [JsonProperty("currency")]
    public string? Currency { get; set; }

    [JsonProperty("amount")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Amount { get; set; }

    [JsonProperty("transactId")]
    public string? TransactId { get; set; }
}
