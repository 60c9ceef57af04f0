/*
 * How executions are plotted on a chart; each Description is its display text, and DoNotPlot is 0.
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum PlotExecutions
    {
        [Description("Do not plot")]
        DoNotPlot,

        [Description("Text and markers")]
        TextAndMarkers,

        [Description("Markers only")]
        MarkersOnly
    }
}
