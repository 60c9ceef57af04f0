namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// A range of data values from Start to End. A new or reset range is empty: it has no length
    /// and contains nothing.
    /// </summary>
    public class DataRange
    {
        private double m_start;
        private double m_end;
        private bool m_isEmpty = true;

        public DataRange()
        {
        }

        public DataRange(double start, double end)
        {
            m_start = start;
            m_end = end;
            m_isEmpty = false;
        }

        public double Start
        {
            get { return m_start; }
            set
            {
                m_start = value;
                m_isEmpty = false;
            }
        }

        public double End
        {
            get { return m_end; }
            set
            {
                m_end = value;
                m_isEmpty = false;
            }
        }

        /// <summary>
        /// End minus Start; 0 for an empty range.
        /// </summary>
        public double Length
        {
            get { return m_isEmpty ? 0 : m_end - m_start; }
        }

        public bool IsEmpty
        {
            get { return m_isEmpty; }
        }

        public void Reset()
        {
            m_start = 0;
            m_end = 0;
            m_isEmpty = true;
        }

        /// <summary>
        /// True when the value lies between Start and End (inclusive, in either order).
        /// </summary>
        public bool Contains(double value)
        {
            if (m_isEmpty)
                return false;

            return (m_start <= m_end)
                ? (value >= m_start && value <= m_end)
                : (value >= m_end && value <= m_start);
        }
    }
}
