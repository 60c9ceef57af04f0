/*
 * Two chart styles, Bars and Lines; Bars is the enum's zero default.
 */
namespace Quasania.Chart.Enums
{
    public enum ChartStyle
    {
        Bars,
        Lines
    }
}
