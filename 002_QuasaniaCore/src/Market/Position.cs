using Quasania.Core.Enums;

namespace Quasania.Core.Market
{
    /// <summary>
    /// An open position of one instrument in one sub-account.
    /// </summary>
    public class Position
    {
        public string SubAccount { get; set; }
        public double Quantity { get; set; }
        public double AverageEntryPrice { get; set; }
        public MarketPosition MarketPosition { get; set; }
        public double Unrealized { get; set; }
    }
}
