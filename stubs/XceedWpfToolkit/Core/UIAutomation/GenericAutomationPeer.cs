// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: the controls' OnCreateAutomationPeer); not the library's code.
using System.Windows;
using System.Windows.Automation.Peers;

namespace Xceed.Wpf.Toolkit.Core.UIAutomation
{
  /// <summary>
  /// Exposes a control to UI automation as a custom control named after its class; its children
  /// are the automation peers of its visual children.
  /// </summary>
  public class GenericAutomationPeer : FrameworkElementAutomationPeer
  {
    public GenericAutomationPeer( FrameworkElement owner )
      : base( owner )
    {
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
      return AutomationControlType.Custom;
    }

    protected override string GetClassNameCore()
    {
      return this.Owner.GetType().Name;
    }
  }
}
