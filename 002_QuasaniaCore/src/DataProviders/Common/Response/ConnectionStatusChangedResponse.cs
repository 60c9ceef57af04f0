using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Common.Response
{
    /// <summary>
    /// A provider websocket's new status, with the symbol and market it streams.
    /// </summary>
    public class ConnectionStatusChangedResponse : IResponse
    {
        public WebsocketConnectionStatus WebsocketConnectionStatus { get; set; }
        public string Message { get; set; }
        public string Symbol { get; set; }
        public MarketType MarketType { get; set; }
    }
}
