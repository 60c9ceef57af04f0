using Newtonsoft.Json;
using Quasania.Core.DataProviders.Cryptocom.Models.Response.Base;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response
{
    /// <summary>
    /// Answer of the candle request; ErrorMessage is set by the client when the request failed.
    /// </summary>
    public class KlineCandleStickResponse : GetResponse<CryptocomKlineResultModel>
    {
        [JsonIgnore]
        public string? ErrorMessage { get; set; }
    }
}
