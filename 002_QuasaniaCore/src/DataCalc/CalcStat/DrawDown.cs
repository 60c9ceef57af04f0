namespace Quasania.Core.DataCalc.CalcStat;

/// <summary>
/// One drawdown of the equity curve: from the trade that fell below the peak to the trade that
/// made a new high (EndDate stays DateTime.MinValue while it is open).
/// </summary>
public class DrawDown
{
    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    /// <summary>
    /// Equity at the peak the drawdown is measured from.
    /// </summary>
    public double StartEquity { get; set; }

    /// <summary>
    /// Drawdown after each trade inside it (negative numbers).
    /// </summary>
    public List<double> Values { get; set; } = new List<double>();

    public double PeriodMaxDrawDown { get; set; }

    public double DrawDownPeriodDays { get; set; }
}
