using Newtonsoft.Json;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// The all-tickers reply: its data holds the ticker list.
/// </summary>
public class TickersResponse : IResponse
{
    [JsonProperty("data")]
    public ResponseTicker Instruments { get; set; }
}
