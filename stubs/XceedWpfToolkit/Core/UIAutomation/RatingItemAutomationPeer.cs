// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: RatingItem); not the library's code.
using System.Windows.Automation.Peers;

namespace Xceed.Wpf.Toolkit.Core.UIAutomation
{
  /// <summary>
  /// Exposes one item of a Rating as a button: invoking it clicks the item.
  /// </summary>
  public class RatingItemAutomationPeer : ButtonBaseAutomationPeer, System.Windows.Automation.Provider.IInvokeProvider
  {
    public RatingItemAutomationPeer( RatingItem owner )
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

    public override object GetPattern( PatternInterface patternInterface )
    {
      if( patternInterface == PatternInterface.Invoke )
        return this;

      return base.GetPattern( patternInterface );
    }

    void System.Windows.Automation.Provider.IInvokeProvider.Invoke()
    {
      var item = ( RatingItem )this.Owner;
      item.RaiseEvent( new System.Windows.RoutedEventArgs( System.Windows.Controls.Primitives.ButtonBase.ClickEvent, item ) );
    }
  }
}
