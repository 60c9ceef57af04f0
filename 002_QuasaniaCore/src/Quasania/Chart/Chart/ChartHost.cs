using System.Windows;
using System.Windows.Controls;
using Quasania.Chart.Classes;

namespace Quasania.Chart.Chart
{
    /// <summary>
    /// The chart a script is shown on: the visible bars and price range, the mapping from bars and
    /// prices to pixels, and the control scripts add their own buttons to.
    /// </summary>
    public class ChartHost
    {
        public ChartHost(Canvas chartControl)
        {
            ChartControl = chartControl;
        }

        public Canvas ChartControl { get; }

        public CandlesRange VisibleCandlesRange { get; } = new CandlesRange();

        /// <summary>
        /// Width of one bar in pixels.
        /// </summary>
        public double BarWidth { get; set; } = 8d;

        public double MinPrice { get; set; }

        public double MaxPrice { get; set; }

        /// <summary>
        /// X of the middle of a bar, counted from the first visible bar.
        /// </summary>
        public double GetXByBarIndex(int barIndex)
        {
            return (barIndex - VisibleCandlesRange.StartIndex + 0.5) * BarWidth;
        }

        /// <summary>
        /// Y of a price: MaxPrice is at the top of the control and MinPrice at its bottom.
        /// </summary>
        public double GetYByPrice(double price)
        {
            double range = MaxPrice - MinPrice;
            if (range <= 0)
            {
                return ChartControl.ActualHeight / 2;
            }

            return (MaxPrice - price) / range * ChartControl.ActualHeight;
        }

        public void AddControl(UIElement control)
        {
            ChartControl.Children.Add(control);
        }
    }
}
