// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: CalendarConfig, CalendarDayButtonConfig); not the library's code.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Xceed.Wpf.Toolkit.Core.Utilities
{
  internal static class TreeHelper
  {
    /// <summary>
    /// The nearest ancestor of the element (visual parent, or logical parent where there is no
    /// visual one) that is a T; null when there is none.
    /// </summary>
    public static T FindParent<T>( DependencyObject element ) where T : DependencyObject
    {
      DependencyObject parent = TreeHelper.GetParent( element );
      while( parent != null )
      {
        T found = parent as T;
        if( found != null )
          return found;

        parent = TreeHelper.GetParent( parent );
      }
      return null;
    }

    public static DependencyObject GetParent( DependencyObject element )
    {
      if( element == null )
        return null;

      DependencyObject parent = null;
      if( element is Visual || element is Visual3D )
      {
        parent = VisualTreeHelper.GetParent( element );
      }
      if( parent == null )
      {
        var frameworkElement = element as FrameworkElement;
        if( frameworkElement != null )
        {
          parent = frameworkElement.Parent ?? frameworkElement.TemplatedParent;
        }
        else
        {
          var contentElement = element as FrameworkContentElement;
          if( contentElement != null )
          {
            parent = contentElement.Parent;
          }
        }
      }
      return parent;
    }
  }
}
