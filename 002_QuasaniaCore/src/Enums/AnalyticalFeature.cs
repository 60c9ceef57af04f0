/*
 * Names the statistics the trade analysis can report or limit; values are numbered from 0 in
 * declaration order, so inserting or reordering members shifts every later number.
 */
namespace Quasania.Core.Enums
{
    /// <summary>
    /// The figures CalcStat reports, and the ones a pain limit (IRiskLevel) can be set on.
    /// </summary>
    public enum AnalyticalFeature
    {
        /// <summary>
        /// BeginDate is 0, the value an unset AnalyticalFeature field holds by default.
        /// </summary>
        BeginDate,
        EndDate,
        StartingCapital,
        TotalNoOfTrades,
        WinRatePercent,
        AverageTradePnL,
        AverageTradePnLPercent,
        AvgProfitableTradePnL,
        ModalProfitableTrade,
        MaxTradeProfit,
        MaxTradeProfitDate,
        MaxTradeProfitPercent,
        MaxTradeProfitPercentDate,
        AvgTradeLossPnL,
        ModalLossPnL,
        MaxTradeLoss,
        MaxTradeLossDate,
        MaxTradeLossPercent,
        MaxTradeLossPercentDate,
        MaxWinSeriesTradeNo,
        MaxLoseSeriesTradeNo,
        MonthlyProfitIPM,
        AvgTradeDuration,
        MaxDDAmount,
        MaxDDPercent,
        DrawDownNoEquityHigh,
        ReturnOnMaxDD,
        Sharp,
        NVAR,
        ExpectancyScore,
        ProfitFactor,
        Commission,
        CurrentDaysNoEquityHigh,
        /// <summary>
        /// Mae is the last member, 33.
        /// </summary>
        Mae
    }
}
