/*
 * Stroke for Plot.LineType; the parameterless Plot constructor leaves it at Line.
 */
namespace Quasania.Chart.Enums
{
    public enum PlotLineType
    {
        Line,
        Dash,
        Dot
    }
}
