using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// A chart text (axis title, tick label, hint label) placed by its centre (X, Y). Text goes to
    /// Info.Content, which the label shows; a vertical label is turned upright.
    /// </summary>
    public class BaseTitleLabel : ChartPrimitive
    {
        private double m_x;
        private double m_y;
        private TitleOrientation m_orientation = TitleOrientation.Horizontal;

        public BaseTitleLabel()
        {
            Content = Info;
        }

        public string Text
        {
            get { return Info.Content as string; }
            set
            {
                if (value != Text)
                {
                    Info.Content = value;
                    RaisePropertyChanged("Text");
                }
            }
        }

        public double X
        {
            get { return m_x; }
            set { m_x = value; }
        }

        public double Y
        {
            get { return m_y; }
            set { m_y = value; }
        }

        public Point CenterLocation
        {
            get { return new Point(m_x, m_y); }
            set
            {
                m_x = value.X;
                m_y = value.Y;
            }
        }

        public TitleOrientation Orientation
        {
            get { return m_orientation; }
            set
            {
                if (value != m_orientation)
                {
                    m_orientation = value;
                    LayoutTransform = (value == TitleOrientation.Vertical) ? new RotateTransform(-90) : Transform.Identity;
                    RaisePropertyChanged("Orientation");
                }
            }
        }

        /// <summary>
        /// The width the label needs for its current text (measured now).
        /// </summary>
        public double RealWidth
        {
            get
            {
                Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                return DesiredSize.Width;
            }
        }

        public double RealHeight
        {
            get
            {
                Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                return DesiredSize.Height;
            }
        }

        /// <summary>
        /// Measures the label and arranges it centred on (X, Y).
        /// </summary>
        public virtual void PerformLayout()
        {
            Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size size = DesiredSize;
            Arrange(new Rect(m_x - size.Width / 2, m_y - size.Height / 2, size.Width, size.Height));
        }
    }
}
