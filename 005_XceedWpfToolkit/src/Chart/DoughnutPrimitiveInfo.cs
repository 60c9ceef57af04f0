using System.ComponentModel;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// Represents the Info object of the chart elements used in DoughnutLayout.
    /// </summary>
    public class DoughnutPrimitiveInfo : PrimitiveInfoBase
    {
        /// <summary>
        /// Backing fields for properties that notify only when the value actually changes, so
        /// bindings in the slice template see no redundant events.
        /// </summary>
        private Geometry m_geometry;
        private double m_radius;
        private double m_centerX;
        private double m_centerY;
        private double m_startAngle;
        private double m_endAngle;
        private Geometry m_centerCircleGeometry;

        /// <summary>
        /// Gets or sets the center circle geometry.
        /// </summary>
        public Geometry CenterCircleGeometry
        {
            get { return this.m_centerCircleGeometry; }
            set
            {
                // Geometries compare by reference, so every newly built geometry raises a
                // notification. ArrangePrimitives builds new ones on each pass.
                if (value != this.m_centerCircleGeometry)
                {
                    this.m_centerCircleGeometry = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("CenterCircleGeometry"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the geometry of the current element.
        /// </summary>
        public Geometry Geometry
        {
            get { return this.m_geometry; }
            set
            {
                if (value != this.m_geometry)
                {
                    this.m_geometry = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Geometry"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the total radius of the chart.
        /// </summary>
        public double Radius
        {
            get { return this.m_radius; }
            set
            {
                // Doubles compare with !=, and NaN never equals itself, so assigning NaN raises a
                // notification every time.
                if (value != this.m_radius)
                {
                    this.m_radius = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Radius"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the center point X coordinate of the chart.
        /// </summary>
        public double CenterX
        {
            // DoughnutLayout sets the center relative to the layout bounds, not to the whole
            // chart.
            get { return this.m_centerX; }
            set
            {
                if (value != this.m_centerX)
                {
                    this.m_centerX = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("CenterX"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the center point Y coordinate of the chart.
        /// </summary>
        public double CenterY
        {
            get { return this.m_centerY; }
            set
            {
                if (value != this.m_centerY)
                {
                    this.m_centerY = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("CenterY"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the start angle of the radial element.
        /// </summary>
        public double StartAngle
        {
            // Angles are in radians from the positive X axis. DoughnutLayout sets each slice's end
            // equal to the next slice's start.
            get { return this.m_startAngle; }
            set
            {
                if (value != this.m_startAngle)
                {
                    this.m_startAngle = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("StartAngle"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the end angle of the radial element.
        /// </summary>
        public double EndAngle
        {
            get { return this.m_endAngle; }
            set
            {
                if (value != this.m_endAngle)
                {
                    this.m_endAngle = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("EndAngle"));
                }
            }
        }

        public DoughnutPrimitiveInfo()
        {
        }
    }
}
