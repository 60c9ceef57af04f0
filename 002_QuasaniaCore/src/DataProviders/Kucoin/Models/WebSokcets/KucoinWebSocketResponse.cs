using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    /// <summary>
    /// Any message of the exchange's sockets, read first to route it by its topic; its data is
    /// read as a trade.
    /// </summary>
    public class KucoinWebSocketResponse
    {
        [JsonProperty("topic")]
        public string Topic { get; set; }

        [JsonProperty("data")]
        public KucoinTradeData Trade { get; set; }
    }
}
