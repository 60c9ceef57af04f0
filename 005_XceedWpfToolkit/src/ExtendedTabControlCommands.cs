/*
 * Holds four routed commands, each created once when the class initialises and returned unchanged
 * by its property. Routed commands match a CommandBinding by instance, so template buttons and the
 * control's bindings must both use these properties.
 */
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The routed commands an ExtendedTabControl binds: its template's buttons invoke them.
  /// </summary>
  public static class ExtendedTabControlCommands
  {
    /// <summary>
    /// The name passed to each command is its Name; its owner type is this class.
    /// </summary>
    private static RoutedCommand _addTabCommand = new RoutedCommand( "AddTab", typeof( ExtendedTabControlCommands ) );
    private static RoutedCommand _removeTabCommand = new RoutedCommand( "RemoveTab", typeof( ExtendedTabControlCommands ) );
    private static RoutedCommand _nextTabCommand = new RoutedCommand( "NextTab", typeof( ExtendedTabControlCommands ) );
    private static RoutedCommand _previousTabCommand = new RoutedCommand( "PreviousTab", typeof( ExtendedTabControlCommands ) );

    public static RoutedCommand AddTab
    {
      get
      {
        return _addTabCommand;
      }
    }

    public static RoutedCommand RemoveTab
    {
      get
      {
        return _removeTabCommand;
      }
    }

    public static RoutedCommand NextTab
    {
      get
      {
        return _nextTabCommand;
      }
    }

    public static RoutedCommand PreviousTab
    {
      get
      {
        return _previousTabCommand;
      }
    }
  }
}
