/*
 * Response model whose repayment id and time are both kept as raw 64-bit integers.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

public class RepayResult
{
    [JsonProperty("repayId")]
    public long RepayId { get; set; }

    [JsonProperty("repayTime")]
    public long RepayTime { get; set; }
}
