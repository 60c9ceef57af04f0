/*
 * Source of performance data, strategies or trades; Strategies is the default.
 */
namespace Quasania.Core.Enums
{
    public enum PerformanceSourceType
    {
        Strategies,
        Trades
    }
}
