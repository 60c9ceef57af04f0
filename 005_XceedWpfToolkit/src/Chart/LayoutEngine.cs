using System;
using System.Windows;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// Lays out a series: creates its primitives and hints, then places them in the series' area.
    /// </summary>
    public abstract class LayoutEngine
    {
        private static ResourceDictionary m_defaultResources;

        /// <summary>
        /// The chart's built-in templates (Themes/ChartResources.xaml of this assembly), loaded on
        /// first use.
        /// </summary>
        public static ResourceDictionary DefaultResources
        {
            get
            {
                if (m_defaultResources == null)
                {
                    m_defaultResources = new ResourceDictionary
                    {
                        Source = new Uri("/Xceed.Wpf.Toolkit;component/Themes/ChartResources.xaml", UriKind.Relative)
                    };
                }
                return m_defaultResources;
            }
        }

        public LayoutMode LayoutMode { get; set; }

        public abstract PredefinedLayoutTypes LayoutType { get; }

        /// <summary>
        /// Gives the series the layout's own template for its primitives.
        /// </summary>
        public abstract void ApplyDefaultTemplate(Series series);

        public abstract void CreateElements(Series series, ChartPrimitivesList<ChartPrimitive> lstVisuals);

        public abstract void PerformLayout(Series series);

        public abstract void ArrangePrimitives(Series series);

        public abstract void CreateHints(Series series, ChartPrimitivesList<ChartPrimitive> lstVisuals);
    }
}
