using System.Collections.ObjectModel;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// The data points of a series or an axes grid.
    /// </summary>
    public class DataPointsList<T> : ObservableCollection<T> where T : DataPoint
    {
    }
}
