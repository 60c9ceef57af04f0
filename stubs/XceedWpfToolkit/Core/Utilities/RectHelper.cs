// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: GaugePie); not the library's code.
using System.Windows;

namespace Xceed.Wpf.Toolkit.Core.Utilities
{
  internal static class RectHelper
  {
    public static Point Center( this Rect rect )
    {
      return new Point( rect.Left + rect.Width / 2, rect.Top + rect.Height / 2 );
    }
  }
}
