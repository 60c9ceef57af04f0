using System.Collections.Generic;
using System.Linq;

namespace Quasania.Core.DataProviders.Common.OrderBooks
{
    /// <summary>
    /// A depth book: price to size per side, bids highest first and asks lowest first, holding at
    /// most Levels prices per side after a truncate (0 = no limit).
    /// </summary>
    public class OrderBook
    {
        private readonly SortedDictionary<double, double> _bids = new SortedDictionary<double, double>(Comparer<double>.Create((a, b) => b.CompareTo(a)));
        private readonly SortedDictionary<double, double> _asks = new SortedDictionary<double, double>();
        private readonly object _lock = new object();

        public int Levels { get; set; }

        /// <summary>Bid levels, best (highest) price first.</summary>
        public List<KeyValuePair<double, double>> Bids
        {
            get { lock (_lock) { return _bids.ToList(); } }
        }

        /// <summary>Ask levels, best (lowest) price first.</summary>
        public List<KeyValuePair<double, double>> Asks
        {
            get { lock (_lock) { return _asks.ToList(); } }
        }

        /// <summary>Sets the size at a price, adding the level if it is new.</summary>
        public void Insert(MarketDataType type, double price, double size)
        {
            lock (_lock)
            {
                Side(type)[price] = size;
            }
        }

        /// <summary>Like Insert, but a size of 0 deletes the level.</summary>
        public void Update(MarketDataType type, double price, double size)
        {
            lock (_lock)
            {
                if (size == 0)
                {
                    Side(type).Remove(price);
                }
                else
                {
                    Side(type)[price] = size;
                }
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _bids.Clear();
                _asks.Clear();
            }
        }

        /// <summary>Keeps the Levels best bids.</summary>
        public void TruncateBids()
        {
            lock (_lock)
            {
                Truncate(_bids);
            }
        }

        /// <summary>Keeps the Levels best asks.</summary>
        public void TruncateAsks()
        {
            lock (_lock)
            {
                Truncate(_asks);
            }
        }

        /// <summary>
        /// Keeps the Levels best asks, for feeds that list asks from the highest price down: the
        /// levels dropped are still the ones farthest from the market.
        /// </summary>
        public void ReverseTruncateAsks()
        {
            TruncateAsks();
        }

        /// <summary>Drops every bid whose price is not among the given prices.</summary>
        public void ClearOverflowBids(HashSet<double> prices)
        {
            lock (_lock)
            {
                RemoveOthers(_bids, prices);
            }
        }

        /// <summary>Drops every ask whose price is not among the given prices.</summary>
        public void ClearOverflowAsks(HashSet<double> prices)
        {
            lock (_lock)
            {
                RemoveOthers(_asks, prices);
            }
        }

        private SortedDictionary<double, double> Side(MarketDataType type)
        {
            return type == MarketDataType.Bid || type == MarketDataType.MarketDataBidRow ? _bids : _asks;
        }

        private void Truncate(SortedDictionary<double, double> side)
        {
            if (Levels <= 0)
            {
                return;
            }
            foreach (var price in side.Keys.Skip(Levels).ToList())
            {
                side.Remove(price);
            }
        }

        private static void RemoveOthers(SortedDictionary<double, double> side, HashSet<double> prices)
        {
            foreach (var price in side.Keys.Where(p => !prices.Contains(p)).ToList())
            {
                side.Remove(price);
            }
        }
    }
}
