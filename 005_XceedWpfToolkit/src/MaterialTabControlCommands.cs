/*
 * Exposes two shared RoutedCommand instances, ClickNext and ClickPrevious, each created once and
 * returned unchanged by its getter.
 */
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
  public static class MaterialTabControlCommands
  {
    private static RoutedCommand _clickNextCommand = new RoutedCommand();

    public static RoutedCommand ClickNext
    {
      get
      {
        return _clickNextCommand;
      }
    }

    private static RoutedCommand _clickPreviousCommand = new RoutedCommand();

    public static RoutedCommand ClickPrevious
    {
      get
      {
        return _clickPreviousCommand;
      }
    }
  }
}
