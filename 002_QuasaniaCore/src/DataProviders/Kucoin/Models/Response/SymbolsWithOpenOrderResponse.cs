using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// The symbols that have open orders.
/// </summary>
public class SymbolsWithOpenOrderResponse
{
    [JsonProperty("symbols")]
    public List<string> Symbols { get; set; }
}
