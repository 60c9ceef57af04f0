using System.Collections.ObjectModel;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// The grid lines of an axis, one per tick.
    /// </summary>
    public class GridPrimitivesList<T> : ObservableCollection<T> where T : GridLine
    {
    }
}
