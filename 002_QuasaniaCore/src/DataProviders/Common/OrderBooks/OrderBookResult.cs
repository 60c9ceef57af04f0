using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Common.OrderBooks
{
    /// <summary>
    /// What a depth callback receives: a whole new book, an increment to apply, or price levels
    /// keyed by price, limited to Limit levels per side (0 = all).
    /// </summary>
    public class OrderBookResult
    {
        public OrderBook Snapshot { get; set; }
        public bool IsNewBook { get; set; }
        public bool IsIncrement { get; set; }
        public int Limit { get; set; }
        public Dictionary<double, PriceLevel> Bids { get; set; } = new Dictionary<double, PriceLevel>();
        public Dictionary<double, PriceLevel> Asks { get; set; } = new Dictionary<double, PriceLevel>();

        /// <summary>
        /// Completes levels given by quantities only: each level takes its dictionary key as
        /// price and its private quantity as size.
        /// </summary>
        public void InitializeDeltaPriceLevels()
        {
            foreach (var side in new[] { Bids, Asks })
            {
                foreach (var level in side)
                {
                    level.Value.Price = level.Key;
                    level.Value.Size = level.Value.PrivateQuantity;
                }
            }
        }
    }
}
