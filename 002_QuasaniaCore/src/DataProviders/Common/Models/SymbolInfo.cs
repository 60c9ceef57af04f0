namespace Quasania.Core.DataProviders.Common.Models
{
    /// <summary>
    /// The symbol and market type a websocket was opened for, carried back in its status events.
    /// </summary>
    public class SymbolInfo
    {
        public string Symbol { get; set; }
        public string MarketType { get; set; }
    }
}
