using System.Windows.Media;
using Quasania.Chart.Enums;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataCalc;

namespace Quasania.Chart.Classes
{
    /// <summary>
    /// One drawn line of a script: its look and the series it reads its values from.
    /// </summary>
    public class Plot
    {
        public Plot()
        {
            Thickness = 1d;
            IsAutoscale = true;
        }

        public Plot(Color color, string name, double thickness, PlotLineType lineType, PlotChartType chartType)
            : this()
        {
            Color = color;
            Name = name;
            Thickness = thickness;
            LineType = lineType;
            ChartType = chartType;
        }

        public string Name { get; set; }

        public Color Color { get; set; }

        public double Thickness { get; set; }

        public PlotLineType LineType { get; set; }

        public PlotChartType ChartType { get; set; }

        /// <summary>
        /// Whether the pane's price scale takes this plot's values into account.
        /// </summary>
        public bool IsAutoscale { get; set; }

        /// <summary>
        /// The values drawn, one per bar.
        /// </summary>
        public ISeries<double> DataSource { get; set; }

        /// <summary>
        /// Per-bar colours; a bar without one is drawn in Color.
        /// </summary>
        public ColorMap PlotColors { get; set; }
    }
}
