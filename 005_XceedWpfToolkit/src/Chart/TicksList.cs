using System.Collections.ObjectModel;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// The tick marks of an axis.
    /// </summary>
    public class TicksList<T> : ObservableCollection<T> where T : GridLine
    {
    }
}
