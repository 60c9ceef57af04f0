/*
 * Exposes one shared RoutedCommand instance through the static Close property.
 */
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
  public static class MaterialToastCommands
  {
    private static readonly RoutedCommand _closeCommand = new RoutedCommand();

    public static RoutedCommand Close
    {
      get
      {
        return _closeCommand;
      }
    }
  }
}
