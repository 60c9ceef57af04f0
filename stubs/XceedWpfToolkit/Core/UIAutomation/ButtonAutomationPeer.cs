// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: MaterialHamburger); not the library's code.
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;

namespace Xceed.Wpf.Toolkit.Core.UIAutomation
{
  /// <summary>
  /// Exposes a toggle button that looks and acts as a button (the hamburger) as a button that
  /// can be toggled.
  /// </summary>
  public class ButtonAutomationPeer : ToggleButtonAutomationPeer
  {
    public ButtonAutomationPeer( ToggleButton owner )
      : base( owner )
    {
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
      return AutomationControlType.Button;
    }

    protected override string GetClassNameCore()
    {
      return this.Owner.GetType().Name;
    }
  }
}
