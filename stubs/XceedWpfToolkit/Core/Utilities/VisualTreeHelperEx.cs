// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: ExtendedTabControl); not the library's code.
using System.Windows;

namespace Xceed.Wpf.Toolkit.Core.Utilities
{
  internal static class VisualTreeHelperEx
  {
    /// <summary>
    /// The element itself when it is a T, else its nearest ancestor that is one; null for a null
    /// element or when there is none.
    /// </summary>
    public static T FindAncestorByType<T>( DependencyObject element ) where T : DependencyObject
    {
      while( element != null )
      {
        T found = element as T;
        if( found != null )
          return found;

        element = TreeHelper.GetParent( element );
      }
      return null;
    }
  }
}
