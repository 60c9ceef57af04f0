using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// Represents the single arrow shape.
    /// </summary>
    public class Arrow : GridLine
    {
        public Arrow() : base() { }

        /// <summary>
        /// Gets the size.
        /// </summary>
        public Size Size { get { return new Size(Info.W, Info.H); } }

        /// <summary>
        /// Gets or sets a value that represents the thickness of the objects rendered when creating an arrow.
        /// </summary>
        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Length">Length</see> dependency property.
        /// </summary>
        public static readonly DependencyProperty LengthProperty =
          DependencyProperty.Register("Length", typeof(double), typeof(Arrow),
          new PropertyMetadata(10.0));

        /// <summary>
        /// Identifies the Thickness dependency property.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
          DependencyProperty.Register("Thickness", typeof(double), typeof(Arrow),
          new PropertyMetadata(5.0));

        /// <summary>
        /// Gets or sets the length of the arrow.
        /// </summary>
        public double Length
        {
            get { return (double)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        /// <summary>
        /// Recalculates the size of the arrow.
        /// </summary>
        public void RecalculateSize()
        {
            // Length runs along the orientation and Thickness across it. The defaults give 10×5
            // when horizontal and 5×10 when vertical.
            if (Orientation == Orientation.Horizontal)
            {
                Info.W = Length;
                Info.H = Thickness;
            }
            else
            {
                Info.H = Length;
                Info.W = Thickness;
            }
        }

        /// <summary>
        /// Calculates the points of the arrow.
        /// </summary>
        public void CalculatePoints()
        {
            // Reads Size, which reflects Info.W and Info.H as last set by RecalculateSize.
            PointCollection newPoints = new PointCollection();
            LineElementInfo lineInfo = Info as LineElementInfo;
            // Points change only when Info is a LineElementInfo; otherwise the call does nothing.
            if (lineInfo != null)
            {
                // Five points trace top-left to the tip, back along the centre line, out to the
                // tip again and down to the bottom-left, so the shaft is traced twice. For 10×5
                // they are (0,0), (10,2.5), (0,2.5), (10,2.5), (0,5).
                newPoints.Add(new Point(0, 0));
                if (Orientation == Orientation.Horizontal)
                {
                    newPoints.Add(new Point(Size.Width, Size.Height / 2));
                    newPoints.Add(new Point(0, Size.Height / 2));
                    newPoints.Add(new Point(Size.Width, Size.Height / 2));
                    newPoints.Add(new Point(0, Size.Height));
                }
                else
                {
                    // Height and Width swap roles here. After RecalculateSize a vertical arrow has
                    // Height = Length and Width = Thickness, so these points equal the horizontal
                    // set and still point along X.
                    newPoints.Add(new Point(Size.Height, Size.Width / 2));
                    newPoints.Add(new Point(0, Size.Width / 2));
                    newPoints.Add(new Point(Size.Height, Size.Width / 2));
                    newPoints.Add(new Point(0, Size.Width));
                }

                lineInfo.Points = newPoints;
            }
        }
    }
}
