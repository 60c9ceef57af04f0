using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>A futures position of the futures.positions channel: size in contracts, negative when short.</summary>
    public class FuturePositionsResponseItem
    {
        [JsonProperty("contract")]
        public string Contract { get; set; }

        [JsonProperty("size")]
        public double Size { get; set; }

        [JsonProperty("entry_price")]
        public double EntryPrice { get; set; }
    }
}
