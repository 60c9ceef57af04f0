/*
 * Chart display states; ChartOnly is 0 and therefore the default.
 */
namespace Quasania.Core.Enums
{
    public enum ChartTraderState
    {
        ChartOnly,
        ChartTrader,
        ChartTradenHidden
    }
}
