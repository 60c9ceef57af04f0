/*
 * Mouse mapping for charts: which of drag and wheel zooms, and which scrolls.
 */
namespace Quasania.Core.Enums
{
    public enum ChartZoomScroll
    {
        DragZoomWheelScroll,
        DragScrollWheelZoom
    }
}
