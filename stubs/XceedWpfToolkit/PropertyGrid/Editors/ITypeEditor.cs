// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (Quasania.Core: CustomDoubleEditor, DataSeriesEditor); not the library's code.
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    /// <summary>
    /// A custom editor of a property grid row: returns the element that edits the item's value.
    /// </summary>
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor( PropertyItem propertyItem );
    }
}
