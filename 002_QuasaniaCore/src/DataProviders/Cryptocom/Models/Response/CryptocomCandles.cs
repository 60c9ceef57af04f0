using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response
{
    /// <summary>
    /// The result of a candle request: the candles under "data".
    /// </summary>
    public class CryptocomCandles
    {
        [JsonProperty("data")]
        public List<CandleStickData>? Candles { get; set; }
    }
}
