/*
 * Holds one per-coin spot balance record that Json.NET deserializes: every quoted amount is
 * converted to double and the update time to DateTime, while the coin stays raw text. Properties
 * missing from the incoming object keep their defaults of null, 0 or DateTime.MinValue.
 */
using System;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response;

// Example JSON for this class:
// {
//       "coin": "TWT",
//       "available": "3.02394882",
//       "frozen": "0",
//       "locked": "0",
//       "limitAvailable": "0",
//       "uTime": "1765474046223"
// }

public class SpotBalanceResponseItem
{
    [JsonProperty("coin")]
    public string Coin { get; set; }

    [JsonProperty("available")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Available { get; set; }

    [JsonProperty("frozen")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Frozen { get; set; }

    [JsonProperty("locked")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Locked { get; set; }

    [JsonProperty("limitAvailable")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double LimitAvailable { get; set; }

    [JsonProperty("uTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime UpdateTime { get; set; }
}
