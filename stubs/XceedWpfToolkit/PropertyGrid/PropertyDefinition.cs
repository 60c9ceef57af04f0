// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (Quasania.Core: SelectSeriesViewModel); not the library's code.
using System.Collections.Generic;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// Names the properties (by property name) that a property grid shows when it does not
    /// generate its rows by itself.
    /// </summary>
    public class PropertyDefinition
    {
        private readonly List<object> _targetProperties = new List<object>();

        public IList<object> TargetProperties
        {
            get
            {
                return _targetProperties;
            }
        }
    }
}
