/*
 * Its only member, Line, is 1, so default(PlotStyle) names no member.
 */
namespace Quasania.Core.Enums
{
    public enum PlotStyle
    {
        Line = 1
    }
}
