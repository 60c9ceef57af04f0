/*
 * Implements ITrade with auto-properties only, so a new Trade holds type defaults (0, false, null,
 * DateTime.MinValue) until a caller fills it.
 */
using System;
using Quasania.Core.Enums;
using Quasania.Model.Model;
using Quasania.Core.Interfaces;

namespace Quasania.Core.Market
{
    public class Trade : ITrade
    {
        public string Guid { get; set; }
        public string GlobalTradeId { get; set; }
        public double TradeNumber { get; set; }
        /// <summary>
        /// Instrument is held by reference; a shallow copy of a trade shares it.
        /// </summary>
        public Instrument Instrument { get; set; }
        public string Strategy { get; set; }
        public string StrategyId { get; set; }
        public int PeriodNum { get; set; }
        public MarketPosition MarketPosition { get; set; }

        public int EntryBar { get; set; }
        /// <summary>
        /// An unset EntryTime or ExitTime reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime EntryTime { get; set; }
        public double EntryPrice { get; set; }
        public double EntryQuantity { get; set; }
        public string EntryName { get; set; }

        public int ExitBar { get; set; }
        public DateTime ExitTime { get; set; }
        public double ExitPrice { get; set; }
        public double ExitQuantity { get; set; }
        public string ExitName { get; set; }

        public bool IsClosed { get; set; }
        public bool IsProcessed { get; set; }

        /// <summary>
        /// Profit has no setter logic, so netting Commission out of it is left to the caller.
        /// </summary>
        public double Profit { get; set; }
        public double Commission { get; set; }
        public double Mae { get; set; }
        public double Mfe { get; set; }
        /// <summary>
        /// Both extremes start at 0, so a running minimum must be seeded before its first Math.Min,
        /// otherwise Math.Min(0, 95) stays 0.
        /// </summary>
        public double MaxHighPriceWhileOpen { get; set; }
        public double MinLowPriceWhileOpen { get; set; }

        public double TradePercent { get; set; }
        public double CumProfitBefore { get; set; }
        public double CumProfit { get; set; }
        public double CurrentDrawDown { get; set; }
        public double CurrentDaysNoEquityHigh { get; set; }
    }
}
