/*
 * Shape for Plot.ChartType; the parameterless Plot constructor leaves it at Line.
 */
namespace Quasania.Chart.Enums
{
    public enum PlotChartType
    {
        Line,
        Histogram,
        Dots
    }
}
