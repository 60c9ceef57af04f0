using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// One slide of a SlideShow: its content is shown while it is the SlideShow's CurrentItem.
  /// </summary>
  public class SlideShowItem : ContentControl
  {
  }
}
