// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: MaterialListBox); not the library's code.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Core.UIAutomation
{
  /// <summary>
  /// The list box peer of WPF, named after the owner's own class (e.g. MaterialListBox).
  /// </summary>
  public class ListBoxAutomationPeer : System.Windows.Automation.Peers.ListBoxAutomationPeer
  {
    public ListBoxAutomationPeer( ListBox owner )
      : base( owner )
    {
    }

    protected override string GetClassNameCore()
    {
      return this.Owner.GetType().Name;
    }
  }
}
