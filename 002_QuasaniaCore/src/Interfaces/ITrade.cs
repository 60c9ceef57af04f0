/*
 * Declares the data of one trade as plain get/set properties grouped into identity, entry, exit,
 * state, result and running figures, so an implementer such as Trade can be filled and updated
 * member by member.
 */
using System;
using Quasania.Core.Enums;
using Quasania.Model.Model;

namespace Quasania.Core.Interfaces
{
    /// <summary>
    /// One trade of a strategy: an entry and, once closed, its exit. CalcStat writes the running
    /// figures (CumProfit, CurrentDrawDown, ...) and takes the commission out of Profit.
    /// </summary>
    public interface ITrade
    {
        string Guid { get; set; }
        string GlobalTradeId { get; set; }
        double TradeNumber { get; set; }
        Instrument Instrument { get; set; }
        string Strategy { get; set; }
        string StrategyId { get; set; }
        int PeriodNum { get; set; }
        MarketPosition MarketPosition { get; set; }

        int EntryBar { get; set; }
        DateTime EntryTime { get; set; }
        double EntryPrice { get; set; }
        double EntryQuantity { get; set; }
        string EntryName { get; set; }

        int ExitBar { get; set; }
        DateTime ExitTime { get; set; }
        double ExitPrice { get; set; }
        double ExitQuantity { get; set; }
        string ExitName { get; set; }

        /// <summary>
        /// IsClosed and IsProcessed are independent flags; the interface ties neither to the exit
        /// members or to each other.
        /// </summary>
        bool IsClosed { get; set; }
        bool IsProcessed { get; set; }

        double Profit { get; set; }
        double Commission { get; set; }
        double Mae { get; set; }
        double Mfe { get; set; }
        double MaxHighPriceWhileOpen { get; set; }
        double MinLowPriceWhileOpen { get; set; }

        double TradePercent { get; set; }
        double CumProfitBefore { get; set; }
        /// <summary>
        /// CumProfit and CurrentDrawDown are set, not derived: they hold whatever was last written,
        /// so they no longer match if Profit changes afterwards.
        /// </summary>
        double CumProfit { get; set; }
        double CurrentDrawDown { get; set; }
        double CurrentDaysNoEquityHigh { get; set; }
    }
}
