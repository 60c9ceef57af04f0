/*
 * A templated control for a pointer cap whose default style is keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
  public class PointerCap : Control
  {
    #region Constructors

    static PointerCap()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( PointerCap ), new FrameworkPropertyMetadata( typeof( PointerCap ) ) );
    }

    #endregion Constructors
  }
}
