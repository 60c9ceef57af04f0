// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (Quasania.Core: ExpandableList, IsExpandablePropertyConverter); not the library's code.
using System;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    /// <summary>
    /// Marks a property whose value the property grid shows as an expandable row of child
    /// properties.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false )]
    public class ExpandableObjectAttribute : Attribute
    {
        public ExpandableObjectAttribute()
        {
        }
    }
}
