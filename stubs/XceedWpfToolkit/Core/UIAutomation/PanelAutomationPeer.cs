// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: PileFlowPanel); not the library's code.
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Core.UIAutomation
{
  /// <summary>
  /// Exposes a panel to UI automation as a pane whose children are its children's peers.
  /// </summary>
  public class PanelAutomationPeer : FrameworkElementAutomationPeer
  {
    public PanelAutomationPeer( Panel owner )
      : base( owner )
    {
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
      return AutomationControlType.Pane;
    }

    protected override string GetClassNameCore()
    {
      return this.Owner.GetType().Name;
    }
  }
}
