using System.Collections.ObjectModel;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// The primitives a layout engine creates for a series (its slices, hint lines and labels).
    /// </summary>
    public class ChartPrimitivesList<T> : ObservableCollection<T> where T : ChartPrimitive
    {
    }
}
