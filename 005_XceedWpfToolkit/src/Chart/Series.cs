using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// A set of data points drawn by a layout engine in an Area: the engine creates the primitives
    /// (LayoutPrimitives) and hints (LayoutHints) and places them in the area's series bounds.
    /// </summary>
    public class Series
    {
        private readonly DataPointsList<DataPoint> m_dataPoints = new DataPointsList<DataPoint>();
        private readonly ChartPrimitivesList<ChartPrimitive> m_layoutPrimitives = new ChartPrimitivesList<ChartPrimitive>();
        private readonly ChartPrimitivesList<ChartPrimitive> m_layoutHints = new ChartPrimitivesList<ChartPrimitive>();

        public Series()
        {
            DefaultInterior = new SolidColorBrush(Color.FromRgb(0x21, 0x96, 0xF3));
            HintLineLength = 15;
            Spacing = 10;
        }

        /// <summary>
        /// The area that shows the series; set by the area.
        /// </summary>
        public Area Area { get; internal set; }

        public DataPointsList<DataPoint> DataPoints
        {
            get { return m_dataPoints; }
        }

        /// <summary>
        /// The brush the primitives' colours start from.
        /// </summary>
        public SolidColorBrush DefaultInterior { get; set; }

        /// <summary>
        /// The layout engine; the area uses a DoughnutLayout when none is set.
        /// </summary>
        public LayoutEngine Layout { get; set; }

        /// <summary>
        /// The template of the primitives; the layout engine's default when none is set.
        /// </summary>
        public DataTemplate Template { get; set; }

        public ChartPrimitivesList<ChartPrimitive> LayoutPrimitives
        {
            get { return m_layoutPrimitives; }
        }

        /// <summary>
        /// The hint lines and labels, in pairs (line, label) per primitive.
        /// </summary>
        public ChartPrimitivesList<ChartPrimitive> LayoutHints
        {
            get { return m_layoutHints; }
        }

        public bool ShowHintLabels { get; set; }

        /// <summary>
        /// The length of a hint line's two parts, in pixels.
        /// </summary>
        public double HintLineLength { get; set; }

        /// <summary>
        /// The gap between neighbouring primitives, in percent.
        /// </summary>
        public double Spacing { get; set; }

        public bool UseAnimations { get; set; }
    }
}
