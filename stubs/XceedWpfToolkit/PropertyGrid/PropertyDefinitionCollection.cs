// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (Quasania.Core: SelectSeriesViewModel); not the library's code.
using System.Collections.ObjectModel;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// The property definitions of a property grid; the grid rebuilds its rows when it changes.
    /// </summary>
    public class PropertyDefinitionCollection : ObservableCollection<PropertyDefinition>
    {
    }
}
