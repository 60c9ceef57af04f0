// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: SlideShow); not the library's code.
using System.Windows;

namespace Xceed.Wpf.Toolkit.Core
{
  /// <summary>
  /// Routed event data with a Cancel flag that a handler sets to stop the action that follows.
  /// </summary>
  public class CancelRoutedEventArgs : RoutedEventArgs
  {
    public CancelRoutedEventArgs()
    {
    }

    public CancelRoutedEventArgs( RoutedEvent routedEvent )
      : base( routedEvent )
    {
    }

    public CancelRoutedEventArgs( RoutedEvent routedEvent, object source )
      : base( routedEvent, source )
    {
    }

    public bool Cancel
    {
      get;
      set;
    }
  }
}
