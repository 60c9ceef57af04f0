/*
 * Draws a spinning ring of arc segments on a fixed 50 by 50 canvas and animates it with a
 * dispatcher timer. A change to segment count, color, thickness or gap goes through
 * OnPropertyChanged to UpdateIndicatorSize, which resizes the center ellipse and then has
 * UpdateSegments rebuild every segment path through CreateSegment and GetPoint. The timer runs
 * only between Loaded and Unloaded. Each tick advances one shared offset and applies it to every
 * segment's rotation, so the ring turns as a whole. Speed is read on each tick and needs no
 * rebuild.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Shapes;

namespace Quasania.Core.UI.Controls
{
    public partial class BusyIndicator : UserControl
    {
        private const double MIN_HEIGHT = 50;
        private const double MIN_WIDTH = 50;
        private const double MIN_SIZE = 45;

        /// <summary>
        /// The ring is drawn MIN_SIZE across around the middle of the MIN_WIDTH x MIN_HEIGHT canvas.
        /// </summary>
        private const double CenterRadius = MIN_WIDTH / 2;
        private const double RingRadius = MIN_SIZE / 2;

        public int SegmentsCount
        {
            get { return (int)GetValue(SegmentsCountProperty); }
            set { SetValue(SegmentsCountProperty, value); }
        }

        public static readonly DependencyProperty SegmentsCountProperty =
            DependencyProperty.Register(
                nameof(SegmentsCount),
                typeof(int),
                typeof(BusyIndicator),
                new PropertyMetadata(
                    20,
                    OnPropertyChanged,
                    CoerceSegmentsCount));

        /// <summary>
        /// Keeps the count between 3 and 20, so a value of 2 becomes 3 and 50 becomes 20. The
        /// angular step per segment in UpdateSegments is therefore at most 360 / 3 = 120 degrees.
        /// </summary>
        private static object CoerceSegmentsCount(DependencyObject d, object baseValue)
        {
            var value = (int)baseValue;
            if (value < 3) return 3; // Минимум 3 сегмента
            if (value > 20) return 20; // Максимум    
            return value;
        }

        public Brush SegmentColor
        {
            get { return (Brush)GetValue(SegmentColorProperty); }
            set { SetValue(SegmentColorProperty, value); }
        }

        public static readonly DependencyProperty SegmentColorProperty =
            DependencyProperty.Register(
                nameof(SegmentColor),
                typeof(Brush),
                typeof(BusyIndicator),
                new PropertyMetadata(
                    Brushes.DodgerBlue,
                    OnPropertyChanged));

        /// <summary>
        /// Degrees added to the rotation on each timer tick. With the default 2.0 and a 16 ms
        /// interval, the ring turns roughly 120 degrees per second. It has no change callback
        /// because OnTimerTick reads it afresh every tick.
        /// </summary>
        public double Speed
        {
            get { return (double)GetValue(SpeedProperty); }
            set { SetValue(SpeedProperty, value); }
        }

        public static readonly DependencyProperty SpeedProperty =
            DependencyProperty.Register(
                nameof(Speed),
                typeof(double),
                typeof(BusyIndicator),
                new PropertyMetadata(2.0));

        public double SegmentThickness
        {
            get { return (double)GetValue(SegmentThicknessProperty); }
            set { SetValue(SegmentThicknessProperty, value); }
        }

        public static readonly DependencyProperty SegmentThicknessProperty =
            DependencyProperty.Register(
                nameof(SegmentThickness),
                typeof(double),
                typeof(BusyIndicator),
                new PropertyMetadata(
                    5.0,
                    OnPropertyChanged));

        public double GapSize
        {
            get { return (double)GetValue(GapSizeProperty); }
            set { SetValue(GapSizeProperty, value); }
        }

        public static readonly DependencyProperty GapSizeProperty =
            DependencyProperty.Register(
                nameof(GapSize),
                typeof(double),
                typeof(BusyIndicator),
                new PropertyMetadata(
                    15.0,
                    OnPropertyChanged));

        private readonly DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Rotation angle in degrees shared by all segments, kept below 360 by OnTimerTick.
        /// </summary>
        private double _currentOffset;

        /// <summary>
        /// Inner radius of the ring. With the default thickness of 5 it is 22.5 - 5 = 17.5.
        /// </summary>
        private double RingRadiusEffective => RingRadius - SegmentThickness;

        public BusyIndicator()
        {
            InitializeComponent();
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;

            // About 16 ms per tick, close to one update per 60 Hz frame.
            _timer.Interval = TimeSpan.FromMilliseconds(16);
            _timer.Tick += OnTimerTick;

            // Must follow InitializeComponent, because CenterEllipse and MainCanvas are created by
            // the XAML. This call builds the segments from the default property values.
            UpdateIndicatorSize();
        }



        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BusyIndicator indicator)
                indicator.UpdateIndicatorSize();
        }

        private void UpdateIndicatorSize()
        {
            // The center ellipse fills the ring's inner hole. With the default inner radius of
            // 17.5 it is 35 across and placed 25 - 17.5 = 7.5 from the left and top.
            CenterEllipse.Width = RingRadiusEffective * 2;
            CenterEllipse.Height = RingRadiusEffective * 2;
            Canvas.SetLeft(CenterEllipse, CenterRadius - RingRadiusEffective);
            Canvas.SetTop(CenterEllipse, CenterRadius - RingRadiusEffective);

            UpdateSegments();
        }

        private void UpdateSegments()
        {
            // Every child is removed and CenterEllipse is added back, so the old segment paths are
            // dropped while the ellipse stays, drawn beneath the new segments.
            MainCanvas.Children.Clear();
            MainCanvas.Children.Add(CenterEllipse);

            // Each segment spans its equal share of the circle minus the gap. With 20 segments and
            // a 15 degree gap, that is 18 - 15 = 3 degrees.
            double segmentAngle = 360.0 / SegmentsCount - GapSize;

            for (int i = 0; i < SegmentsCount; i++)
            {
                // Half the gap is placed before each segment so the gaps are split evenly. With
                // the defaults, segment 1 runs from 18 + 7.5 = 25.5 to 28.5 degrees.
                double startAngle = i * (360.0 / SegmentsCount) + GapSize / 2;
                double endAngle = startAngle + segmentAngle;

                // Each path gets its own RotateTransform about the canvas center (25, 25),
                // starting at angle 0 until the next tick sets it to the current offset.
                var segmentPath = new Path()
                {
                    Fill = SegmentColor,
                    Data = CreateSegment(startAngle, endAngle),
                    RenderTransform = new RotateTransform(0, CenterRadius, CenterRadius)
                };

                MainCanvas.Children.Add(segmentPath);
            }
        }

        /// <summary>
        /// Builds one closed segment: an outer clockwise arc from the start angle to the end angle,
        /// a line inward to the inner radius, then an inner counterclockwise arc back to the start
        /// angle, and IsClosed joins it to the start point. The small-arc flag makes each arc take
        /// the shorter way round.
        /// </summary>
        private Geometry CreateSegment(double startAngle, double endAngle)
        {
            var pathGeometry = new PathGeometry();
            var pathFigure = new PathFigure
            {
                StartPoint = GetPoint(startAngle, RingRadius),
                IsClosed = true
            };

            pathFigure.Segments.Add(new ArcSegment(
                GetPoint(endAngle, RingRadius),
                new Size(RingRadius, RingRadius),
                0,
                false,
                SweepDirection.Clockwise,
                true));

            pathFigure.Segments.Add(new LineSegment(
                GetPoint(endAngle, RingRadiusEffective),
                true));

            pathFigure.Segments.Add(new ArcSegment(
                GetPoint(startAngle, RingRadiusEffective),
                new Size(RingRadiusEffective, RingRadiusEffective),
                0,
                false,
                SweepDirection.Counterclockwise,
                true));

            pathGeometry.Figures.Add(pathFigure);
            return pathGeometry;
        }

        /// <summary>
        /// Converts degrees to a point on a circle around the canvas center. Because the y axis
        /// points down, 0 degrees lies right of center at (25 + r, 25) and 90 degrees lies below it
        /// at (25, 25 + r), so rising angles run clockwise on screen.
        /// </summary>
        private Point GetPoint(double angle, double radius)
        {
            double radian = angle * Math.PI / 180.0;
            return new Point(
                CenterRadius + radius * Math.Cos(radian),
                CenterRadius + radius * Math.Sin(radian));
        }

        /// <summary>
        /// Starting on Loaded and stopping on Unloaded keeps the timer from ticking while the
        /// control is out of the visual tree.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _timer.Start();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _timer.Stop();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // The modulo keeps the angle below 360, so 359 with speed 2 wraps to 1.
            _currentOffset = (_currentOffset + Speed) % 360;

            // Only Path children that have a RotateTransform are turned, so the center ellipse is
            // skipped.
            foreach (var child in MainCanvas.Children)
            {
                if (child is Path path &&
                    path.RenderTransform is RotateTransform rotate)
                {
                    rotate.Angle = _currentOffset;
                }
            }
        }
    }
}
