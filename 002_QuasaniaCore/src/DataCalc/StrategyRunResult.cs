using System.Collections.Generic;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// What a backtest gives: the strategy's orders, its closed trades and their statistics.
    /// </summary>
    public class StrategyRunResult
    {
        public StrategyBase Strategy { get; set; }

        public List<Order> Orders { get; set; }

        public List<ITrade> Trades { get; set; }

        public Dictionary<AnalyticalFeature, object> Statistics { get; set; }

        /// <summary>
        /// Index of the trade at which a pain limit stopped the statistics; -1 for none.
        /// </summary>
        public int PainTradeIndex { get; set; }
    }
}
