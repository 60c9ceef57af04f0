/*
 * Holds the five routed commands that SlideShow binds in its constructor. Each one is created once
 * and shared by every instance, so a button or key gesture using it reaches whichever SlideShow
 * lies along its route.
 */
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
  public static class SlideShowCommands
  {
    private static RoutedCommand _LastItemCommand = new RoutedCommand();
    private static RoutedCommand _FirstItemCommand = new RoutedCommand();
    private static RoutedCommand _NextItemCommand = new RoutedCommand();
    private static RoutedCommand _PreviousItemCommand = new RoutedCommand();
    private static RoutedCommand _PlaySlideShowCommand = new RoutedCommand();

    public static RoutedCommand LastItem
    {
      get
      {
        return _LastItemCommand;
      }
    }

    public static RoutedCommand FirstItem
    {
      get
      {
        return _FirstItemCommand;
      }
    }

    public static RoutedCommand NextItem
    {
      get
      {
        return _NextItemCommand;
      }
    }

    public static RoutedCommand PreviousItem
    {
      get
      {
        return _PreviousItemCommand;
      }
    }

    public static RoutedCommand PlaySlideShow
    {
      get
      {
        return _PlaySlideShowCommand;
      }
    }
  }
}
