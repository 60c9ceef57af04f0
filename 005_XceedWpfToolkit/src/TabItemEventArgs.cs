using System;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The tab that an ExtendedTabControl added or removed.
  /// </summary>
  public class TabItemEventArgs : EventArgs
  {
    public TabItemEventArgs( TabItem tabItem )
    {
      this.TabItem = tabItem;
    }

    public TabItem TabItem
    {
      get;
      private set;
    }
  }
}
