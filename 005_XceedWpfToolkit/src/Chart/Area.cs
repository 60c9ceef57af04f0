/*
 * Lays out chart series in a WPF panel in two stages. Measure rebuilds the children only when the
 * dirty flag is set, which happens at construction, in Refresh and on any change to the Series
 * collection; each series' layout then creates primitives and hints. Arrange computes the series
 * bounds from the final size less Padding, then has each layout place its primitives. Changing
 * Padding reruns only Arrange.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// A panel that shows series: for each one its layout engine creates the primitives and hints,
    /// which become this panel's children, and places them within the series bounds (the panel
    /// less its Padding).
    /// </summary>
    public class Area : Panel
    {
        /// <summary>
        /// Readonly, so Series keeps returning this one collection and the handler hooked in the
        /// constructor stays attached.
        /// </summary>
        private readonly ObservableCollection<Series> m_series = new ObservableCollection<Series>();
        /// <summary>
        /// Until the first arrange, GetSeriesLayoutBounds returns default(Rect).
        /// </summary>
        private Rect m_seriesBounds;
        /// <summary>
        /// Starts true so the first measure builds the children.
        /// </summary>
        private bool m_isDirty = true;

        public Area()
        {
            // Resource lookups from this panel or its children then reach the layout engine's
            // default resources.
            Resources.MergedDictionaries.Add(LayoutEngine.DefaultResources);
            // Adds, removes, moves and resets raise this; changes inside a series' own data do
            // not, so callers use Refresh for those.
            m_series.CollectionChanged += Series_CollectionChanged;
        }

        public ObservableCollection<Series> Series
        {
            get { return m_series; }
        }

        /// <summary>
        /// AffectsArrange: a new Padding reruns ArrangeOverride and so yields new series bounds
        /// without rebuilding the primitives.
        /// </summary>
        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(Area),
            new FrameworkPropertyMetadata(new Thickness(10), FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Room left around the series bounds (for hint labels).
        /// </summary>
        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        /// <summary>
        /// Where the series are drawn, in this panel's coordinates.
        /// </summary>
        public Rect GetSeriesLayoutBounds()
        {
            // Reflects the last arrange pass, so it lags a size or Padding change until the next
            // one.
            return m_seriesBounds;
        }

        /// <summary>
        /// Builds the series' primitives again at the next layout (after their data changed).
        /// </summary>
        public void Refresh()
        {
            m_isDirty = true;
            // Only queues a measure pass, so several Refresh calls before the next layout pass
            // rebuild once.
            InvalidateMeasure();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Ordinary resizes skip this and reuse the existing children.
            if (m_isDirty)
            {
                m_isDirty = false;
                CreatePrimitives();
            }

            // Children get unlimited room so each reports its natural DesiredSize; placing them is
            // left to the layouts in arrange.
            Size infinite = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(infinite);
            }

            // Takes all the room offered and ignores the children's sizes; an unbounded side asks
            // for 300 instead, so an offer of (500, infinity) returns (500, 300).
            return new Size(double.IsInfinity(availableSize.Width) ? 300 : availableSize.Width,
                            double.IsInfinity(availableSize.Height) ? 300 : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Thickness padding = Padding;
            // With finalSize 400 by 300 and Padding 10, this gives Rect(10, 10, 380, 280); Max(0,
            // ...) stops a negative width or height, which the Rect constructor rejects.
            m_seriesBounds = new Rect(padding.Left, padding.Top,
                System.Math.Max(0, finalSize.Width - padding.Left - padding.Right),
                System.Math.Max(0, finalSize.Height - padding.Top - padding.Bottom));

            foreach (Series series in m_series)
            {
                if (series.Layout == null)
                    continue;

                // Runs on every arrange, not only after a rebuild, so each resize or Padding
                // change lays out the existing primitives again.
                series.Layout.PerformLayout(series);
                series.Layout.ArrangePrimitives(series);
            }
            return finalSize;
        }

        private void CreatePrimitives()
        {
            // Removes every child, including any not built from a series, before rebuilding.
            InternalChildren.Clear();
            foreach (Series series in m_series)
            {
                // Set first, so the layout calls below can reach this panel.
                series.Area = this;
                if (series.Layout == null)
                    series.Layout = new DoughnutLayout();
                if (series.Template == null)
                    series.Layout.ApplyDefaultTemplate(series);

                // Emptied before the layout fills them, so a rebuild drops the previous primitives
                // and hints.
                series.LayoutPrimitives.Clear();
                series.LayoutHints.Clear();
                series.Layout.CreateElements(series, series.LayoutPrimitives);
                series.Layout.CreateHints(series, series.LayoutHints);

                // Primitives go in before hints, and series in collection order; later children
                // draw over earlier ones.
                foreach (ChartPrimitive primitive in series.LayoutPrimitives)
                {
                    InternalChildren.Add(primitive);
                }
                foreach (ChartPrimitive hint in series.LayoutHints)
                {
                    // Content set beforehand is kept; only an empty hint shows its Info.
                    if (hint.Content == null)
                        hint.Content = hint.Info;
                    InternalChildren.Add(hint);
                }
            }
        }

        private void Series_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any collection change rebuilds every series' children at the next measure.
            Refresh();
        }
    }
}
