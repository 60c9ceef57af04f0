using System.ComponentModel;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// Bindable description of a drawn line (grid line, axis, tick, arrow, hint line): its points and
    /// its two ends, relative to the rectangle the line is arranged in.
    /// </summary>
    public class LineElementInfo : PrimitiveInfoBase
    {
        private PointCollection m_points = new PointCollection();
        private double m_xStart;
        private double m_yStart;
        private double m_xEnd;
        private double m_yEnd;

        public PointCollection Points
        {
            get { return m_points; }
            set
            {
                // Compares references: assigning a new collection with equal points still raises
                // PropertyChanged, while editing points inside the current collection raises
                // nothing here.
                if (value != m_points)
                {
                    m_points = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Points"));
                }
            }
        }

        public double XStart
        {
            get { return m_xStart; }
            set
            {
                // Exact double comparison: setting the same value again raises nothing. NaN never
                // equals itself, so setting NaN always raises the event.
                if (value != m_xStart)
                {
                    m_xStart = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("XStart"));
                }
            }
        }

        public double YStart
        {
            get { return m_yStart; }
            set
            {
                if (value != m_yStart)
                {
                    m_yStart = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("YStart"));
                }
            }
        }

        public double XEnd
        {
            get { return m_xEnd; }
            set
            {
                if (value != m_xEnd)
                {
                    m_xEnd = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("XEnd"));
                }
            }
        }

        public double YEnd
        {
            get { return m_yEnd; }
            set
            {
                if (value != m_yEnd)
                {
                    m_yEnd = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("YEnd"));
                }
            }
        }
    }
}
