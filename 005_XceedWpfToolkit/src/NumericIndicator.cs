/*
 * A templated content control that shows a number at a point on a gauge, with a publicly settable
 * Position and a default style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
  public class NumericIndicator : ContentControl
  {
    #region Dependency Properties

    public static readonly DependencyProperty PositionProperty = DependencyProperty.Register( "Position", typeof( Point ), typeof( NumericIndicator ) );

    public Point Position
    {
      get
      {
        return ( Point )GetValue( PositionProperty );
      }
      set
      {
        SetValue( PositionProperty, value );
      }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Makes the theme's style and template for NumericIndicator apply, not those of
    /// ContentControl.
    /// </summary>
    static NumericIndicator()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( NumericIndicator ), new FrameworkPropertyMetadata( typeof( NumericIndicator ) ) );
    }

    #endregion Constructors
  }
}
