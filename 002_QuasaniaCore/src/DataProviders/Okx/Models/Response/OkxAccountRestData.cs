using System.Collections.Generic;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Okx.Models.Response;

/// <summary>
/// The account entry of the balance answer: total equity, unrealized profit and one detail per
/// currency.
/// </summary>
public class OkxAccountRestData
{
    [JsonProperty("details")]
    public List<OkxAccountRestDetail> Details { get; set; }

    [JsonProperty("totalEq")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? TotalEquity { get; set; }

    [JsonProperty("upl")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? UnrealizedPnl { get; set; }
}
