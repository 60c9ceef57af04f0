namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// One value of a series: its X and Y, the text an axis shows for it (Label) and what a hint
    /// shows for it (Content).
    /// </summary>
    public class DataPoint
    {
        public DataPoint()
        {
        }

        public DataPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public DataPoint(double x, double y, string label)
            : this(x, y)
        {
            Label = label;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public string Label { get; set; }

        public object Content { get; set; }
    }
}
